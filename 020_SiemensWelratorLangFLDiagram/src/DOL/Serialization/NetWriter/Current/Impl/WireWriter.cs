/*
 * Collects the data of one wire from serialized input and then builds that wire in the net. The
 * Add methods only record values in a WireDataCurrent buffer: scalar values and view info replace
 * earlier ones, connections accumulate in call order, and each method returns true. CheckAndWrite,
 * called afterwards, checks the buffer, creates the wire, copies powerline, layer and view info
 * onto it, and attaches each connection to a part pin, call parameter, open branch or reference.
 * Most failures are logged through the error feedback and turn the result false while the
 * remaining connections are still processed, but an unknown connection kind ends the write with
 * NotImplementedException.
 */
using System;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.NetWriter.Current.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.BuilderHelper;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.Connection;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.NetWriter.Current.Impl
{
    internal class WireWriter : BaseWriter, IExchangeWireCurrent, IWriteData
    {
        /// <summary>
        /// Buffer filled by the Add methods and read by CheckAndWrite; it is never reset, so a
        /// writer instance describes a single wire.
        /// </summary>
        private WireDataCurrent m_WireData = new WireDataCurrent();

        public WireWriter(IDependency dependency)
            : base(dependency)
        {
            
        }

        /// <summary>
        /// Routes wire-related errors to the error feedback reached through the dependency.
        /// </summary>
        protected void LogWireError(ErrorKind errorKind, IExtendedErrorInfo extendedErrorInfo)
        {
            Dependency.ErrorFeedback.LogWireError(errorKind, extendedErrorInfo);
        }

        /// <summary>
        /// Every argument is optional, so callers name only the identifiers known at the failure
        /// point, e.g. wireUId and partUId for an unknown part.
        /// </summary>
        protected IExtendedErrorInfo GetNewExtendedErrorInfo(int? wireUId = null, int? partUId = null, int? referenceUId = null, int? labelUId = null, string connectionName = null, int? refId = null, string xMLNode = null, string xMLAttribute = null, int? lineNumber = null, int? linePosition = null)
        {
            return ErrorFeedbackExtension.GetNewExtendedErrorInfo(wireUId, partUId, referenceUId, labelUId, connectionName, refId, xMLNode, xMLAttribute, lineNumber, linePosition);
        }

        public bool AddUId(int uId)
        {
            bool retVal = true;
            // A later call overwrites the earlier UId; this value becomes the identifier passed to
            // CreateWire.
            m_WireData.UId = uId;
            return retVal;
        }

        public bool AddIsPowerline(bool isPowerline)
        {
            bool retVal = true;
            m_WireData.IsPowerline = isPowerline;
            return retVal;
        }

        /// <summary>
        /// Connections are kept in call order and attached to the wire in that same order by
        /// CheckAndWrite.
        /// </summary>
        public bool AddConnectionToReference(int referenceUId)
        {
            bool retVal = true;
            // Create an connection object and add the object to the wire connections.
            m_WireData.Connections.Add(
                new ConnectionToReferenceDataCurrent()
                {
                    ReferenceUId = referenceUId
                }
            );
            return retVal;
        }

        /// <summary>
        /// pinName is the name as written in the input and is converted through the part's gate
        /// only in CheckAndWrite. A part UId of 0 with the name Openbranch stands for an open
        /// branch instead of a part pin.
        /// </summary>
        public bool AddConnectionToPart(string pinName, int partUId, int commentId, string commentString = null)
        {
            bool retVal = true;
            // Create an connection object and add the object to the wir connections.
            m_WireData.Connections.Add(
                new ConnectionToPartDataCurrent()
                {
                    ConnectionName = pinName,
                    PartUId = partUId,
                    CommentId = commentId,
                    CommentString = commentString
                }
            );
            return retVal;
        }

        /// <summary>
        /// Stored as its own connection kind but resolved in CheckAndWrite by the same code as a
        /// part connection.
        /// </summary>
        public bool AddConnectionToCallPartParameter(string pinName, int partUId, int commentId, string commentString = null)
        {
            bool retVal = true;
            // Create an connection object and add the object to the wir connections.
            m_WireData.Connections.Add(
                new ConnectionToCallPartParameterDataCurrent()
                {
                    ConnectionName = pinName,
                    PartUId = partUId,
                    CommentId = commentId,
                    CommentString = commentString
                }
            );
            return retVal;
        }

        /// <summary>
        /// The view info is replaced as a whole, so only the last call counts.
        /// </summary>
        public bool AddViewInfo(bool start, int heigth, int width, int xpos, int ypos)
        {
            bool retVal = true;
            // Create an viewinfo object and add the object to the wire.
            m_WireData.ViewInfo = new ViewInfoDataCurrent()
            {
                Start = start,
                Heigth = heigth,
                Width = width,
                XPos = xpos,
                YPos = ypos
            };
            return retVal;
        }

        public bool AddLayer(Siemens.Welrator.PlcLanguages.FLGraphicEditor.ElementLayer layer)
        {
            bool retVal = true;
            m_WireData.Layer = layer;
            return retVal;
        }

        /// <summary>
        /// Returns false if the wire cannot be created or any connection cannot be resolved.
        /// Connections that do resolve are still attached, so a false result can leave a partly
        /// connected wire in the net.
        /// </summary>
        bool IWriteData.CheckAndWrite()
        {
            bool retVal = true;
            // check for data consitency and throw an exception if neccessary
            m_WireData.CheckConsistency();

            // Append adds the wire after existing elements; on a null result the error is logged
            // and nothing else is applied.
            IFLDWire wire = Net.NetBuilder.CreateWire((int)m_WireData.UId, ElementAddMode.Append);
            if (wire == null)
            {
                retVal = false;
                LogWireError(ErrorKind.ErrCreatewire, GetNewExtendedErrorInfo(wireUId: m_WireData.UId));
            }
            else
            {
                // Optional values are applied only when they were supplied, so an unset powerline
                // or layer leaves the wire's own value untouched.
                if (m_WireData.IsPowerline.HasValue) wire.Powerline = m_WireData.IsPowerline.Value;

                if (m_WireData.Layer.HasValue)
                {
                    // The layer object is created on demand before its ElementLayer is set.
                    if (wire.Layer == null) wire.Layer = new NetElement.Layer();
                    wire.Layer.ElementLayer = m_WireData.Layer.Value;
                }

                if (m_WireData.ViewInfo != null)
                {
                    // A new ViewInfo is built each time, mapping the buffered Heigth field onto
                    // Height.
                    wire.ViewInfo = new NetElement.ViewInfo()
                    {
                        Start = m_WireData.ViewInfo.Start,
                        Height = m_WireData.ViewInfo.Heigth,
                        Width = m_WireData.ViewInfo.Width,
                        XPos = m_WireData.ViewInfo.XPos,
                        YPos = m_WireData.ViewInfo.YPos
                    };
                }

                foreach (IBaseConnectionCurrent element in m_WireData.Connections)
                {
                    // Both part kinds are handled through ConnectionToPartDataCurrent, which
                    // carries the pin name, part UId and comment.
                    if (element is ConnectionToCallPartParameterDataCurrent
                      || element is ConnectionToPartDataCurrent)
                    {
                        ConnectionToPartDataCurrent connectionData =
                            (ConnectionToPartDataCurrent)element;

                        int partUId = (int)connectionData.PartUId;

                        // Check for Openbranch, which is always connected to 0.
                        if (partUId == 0
                            && string.Compare(connectionData.ConnectionName, "Openbranch", StringComparison.InvariantCultureIgnoreCase) == 0)
                        {
                            wire.WireBuilder.AddOpenBranch(ElementAddMode.Append);
                            // An open branch needs no part or pin lookup, so the loop moves on to
                            // the next connection.
                            continue;
                        }

                        if (!Net.Parts.ContainsKey(partUId))
                        {
                            retVal = false;
                            LogWireError(ErrorKind.ErrUnknownpart, GetNewExtendedErrorInfo(wireUId: m_WireData.UId, partUId: partUId, connectionName: connectionData.ConnectionName));
                        }
                        else
                        {
                            IFLDPart part = Net.Parts[partUId];

                            // The XML pin name is translated by the part's gate before lookup, and
                            // the translated name is the one reported in pin errors.
                            string convPinName = part.Gate.ConvertXmlPiname(connectionData.ConnectionName);

                            IFLDPartConnectionInternalUId connectionIUId;
                            IFLDPartConnection connection;

                            // A failed lookup and a found but null connection are both reported as
                            // an unknown pin.
                            if (!part.Serialization.GetConnection(convPinName, out connectionIUId, out connection) || connection == null)
                            {
                                retVal = false;
                                LogWireError(ErrorKind.ErrUnknownpin, GetNewExtendedErrorInfo(wireUId: m_WireData.UId, partUId: partUId, connectionName: convPinName));
                            }
                            else
                            {
                                // A pin already bound to a wire is rejected as fan-out, so each
                                // pin belongs to at most one wire.
                                if (connection != null && connection.Wire != null)
                                {
                                    retVal = false;
                                    LogWireError(ErrorKind.ErrFanoutpin, GetNewExtendedErrorInfo(wireUId: m_WireData.UId, partUId: partUId, connectionName: convPinName));
                                }
                                else
                                {
                                    wire.WireBuilder.AddConnection(connection, ElementAddMode.Append);
                                    // The comment id is copied onto the part connection only after
                                    // the connection has been attached to the wire.
                                    connection.CommentId = connectionData.CommentId.Value;
                                }
                            }
                        }
                    }
                    else if (element is ConnectionToReferenceDataCurrent)
                    {
                        ConnectionToReferenceDataCurrent connectionData = (ConnectionToReferenceDataCurrent)element;

                        // A missing key and a null entry in the references map both log
                        // ErrValue_at_ref.
                        if (!Net.References.ContainsKey(connectionData.ReferenceUId))
                        {
                            retVal = false;
                            LogWireError(ErrorKind.ErrValue_at_ref, GetNewExtendedErrorInfo(wireUId: m_WireData.UId, referenceUId: connectionData.ReferenceUId));
                        }
                        else
                        {
                            IFLDReference reference = Net.References[connectionData.ReferenceUId];

                            if (reference == null)
                            {
                                retVal = false;
                                LogWireError(ErrorKind.ErrValue_at_ref, GetNewExtendedErrorInfo(wireUId: m_WireData.UId, referenceUId: connectionData.ReferenceUId));
                            }
                            else
                            {
                                // As with pins, a reference already bound to a wire is rejected as
                                // fan-out.
                                if (reference.Wire != null)
                                {
                                    retVal = false;
                                    LogWireError(ErrorKind.ErrFanoutpin, GetNewExtendedErrorInfo(wireUId: m_WireData.UId, referenceUId: reference.UId));
                                }
                                else
                                {
                                    wire.WireBuilder.AddConnection(reference, ElementAddMode.Append);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Any other connection kind stops the whole write by exception, after
                        // earlier connections were already attached to the wire.
                        throw new NotImplementedException(string.Format("Unhandled connection type: {0}", element.GetType().FullName));
                    }
                }
            }
            return retVal;
        }
    }
}
