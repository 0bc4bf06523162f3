using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.To.V14.Dependency;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.To.V14.Impl
{
    /// <summary>
    /// Implementation of the interface IExchangeWireCurrent.<br/>
    /// The instance collects all the data belonging to a wire in one exchange container.<br/>
    /// It checks the consistency of the wire in method UpdateAndFlushData by invoking CheckConsistency() of
    /// the wire data container. <br/>
    /// After the consistency check the data are updated to the V14 serialization interface.
    /// </summary>
    internal class WireToV14 : BaseToV14, IExchangeWireCurrent, IUpdateAndFlushDataToV14
    {
        /// <summary>
        /// Target that receives the collected data once UpdateAndFlushData runs; it is set once in
        /// the constructor and never null.
        /// </summary>
        private IExchangeWireV14 m_ExchangeWire;
        /// <summary>
        /// Accumulates everything the Add methods pass in; nothing reaches m_ExchangeWire before
        /// UpdateAndFlushData.
        /// </summary>
        private WireDataCurrent m_WireData = new WireDataCurrent();

        /// <param name="exchangeWire">The interface to update the wire data to V14 serialization.</param>
        /// <param name="dependency">The dependency injection container for all dependencies to V14 serialization.</param>
        public WireToV14(IExchangeWireV14 exchangeWire, IDependencyToV14 dependency)
            : base(dependency)
        {
            // Fails at construction so that UpdateAndFlushData never has to check for a missing
            // target.
            if (exchangeWire == null)
            {
                throw new ArgumentNullException("exchangeWire");
            }
            m_ExchangeWire = exchangeWire;
        }

        /// <summary>
        /// Adds an identifier to the wire data container.
        /// </summary>
        /// <param name="uId">The wire identifier.</param>
        /// <returns>Returns true if no exception is raised otherwise false.</returns>
        public bool AddUId(int uId)
        {
            bool success = true;

            // Overwrites any earlier value, so the last call wins.
            m_WireData.UId = uId;

            return success;
        }

        /// <summary>
        /// Adds an information about powerline to the wire data container.
        /// </summary>
        /// <param name="isPowerline">The information about the powerline state.</param>
        /// <returns>Returns true if no exception is raised otherwise false.</returns>
        public bool AddIsPowerline(bool isPowerline)
        {
            bool success = true;

            m_WireData.IsPowerline = isPowerline;

            return success;
        }

        /// <summary>
        /// Adds a connection to a reference to the wire data container.
        /// </summary>
        /// <param name="referenceUId">The UId of the reference.</param>
        /// <returns>Returns true if no exception is raised otherwise false.</returns>
        public bool AddConnectionToReference(int referenceUId)
        {
            bool success = true;

            ConnectionToReferenceDataCurrent connectionToReference = new ConnectionToReferenceDataCurrent() { ReferenceUId = referenceUId };
            // Connections accumulate in call order and duplicates are kept; each one is forwarded
            // separately on flush.
            m_WireData.Connections.Add(connectionToReference);

            return success;
        }

        /// <summary>
        /// Adds a connection to an "Ident:Part" (corresponding to XML element <Part/>)
        /// to the wire data container.
        /// </summary>
        /// <param name="pinName">The name of the pin of the part.</param>
        /// <param name="partUId">The identifier of the part.</param>
        /// <param name="commentId">The identifier of the attached comment.</param>
        /// <param name="commentString">The comment.</param>
        /// <returns>Returns true if no exception is raised otherwise false.</returns>
        public bool AddConnectionToPart(string pinName, int partUId, int commentId, string commentString = null)
        {
            bool success = true;

            // The comment id is stored as given, and the comment string may stay null.
            ConnectionToPartDataCurrent connectionToPart = new ConnectionToPartDataCurrent() { ConnectionName = pinName, PartUId = partUId, CommentId = commentId, CommentString = commentString };
            m_WireData.Connections.Add(connectionToPart);

            return success;
        }

        /// <summary>
        /// Add an additional connection to an "Ident:Part"s formal parameter.
        /// </summary>
        /// <param name="pinName">The name of the pin of the part.</param>
        /// <param name="partUId">The identifier of the part.</param>
        /// <param name="commentId">The identifier of the attached comment.</param>
        /// <param name="commentString">The comment.</param>
        /// <returns>Returns true if no exception is raised otherwise false.</returns>
        public bool AddConnectionToCallPartParameter(string pinName, int partUId, int commentId, string commentString = null)
        {
            bool success = true;

            ConnectionToCallPartParameterDataCurrent connectionToCallPartParameter = new ConnectionToCallPartParameterDataCurrent() { ConnectionName = pinName, PartUId = partUId, CommentId = commentId, CommentString = commentString };

            // Kept as its own type so the flush forwards it to AddConnectionToCallPartParameter
            // rather than AddConnectionToPart.
            m_WireData.Connections.Add(connectionToCallPartParameter);

            return success;
        }

        /// <summary>
        /// Adds graphical information of point and size of the View portion to the wire data container.
        /// </summary>
        /// <param name="start">Gets a value indicating from where to draw.</param>
        /// <param name="heigth">The height of the wire.</param>
        /// <param name="width">The width of the wire.</param>
        /// <param name="xpos">X-point for the position of the wire.</param>
        /// <param name="ypos">Y-point for the position of the wire.</param>
        /// <returns>Returns true if no exception is raised otherwise false.</returns>
        public bool AddViewInfo(bool start, int heigth, int width, int xpos, int ypos)
        {
            bool success = true;

            ViewInfoDataCurrent viewInfo = new ViewInfoDataCurrent() { Start = start, Heigth = heigth, Width = width, XPos = xpos, YPos = ypos };
            // Replaces any earlier view info; only the latest one is flushed.
            m_WireData.ViewInfo = viewInfo;

            return success;
        }

        /// <summary>
        /// Adds layer (graphic state) information of point and size of the View portion to the wire data container.
        /// </summary>
        /// <param name="layer">Gets the wire color.</param>
        /// <returns>Returns true if no exception is raised otherwise false.</returns>
        public bool AddLayer(ElementLayer layer)
        {
            bool success = true;

            m_WireData.Layer = layer;

            return success;
        }

        /// <summary>
        /// Method for updating the collected wire data to the serialization interface for V14.<br/>
        /// </summary>
        /// <returns>Returns true if no error occured otherwise false.</returns>
        bool IUpdateAndFlushDataToV14.UpdateAndFlushData()
        {
            bool success = true;

            // Runs before anything is forwarded, so the wire data is checked before any V14 call
            // is made.
            m_WireData.CheckConsistency();

            // Add connections information.
            if (m_WireData.Connections != null)
            {
                // Connections are forwarded in the order they were added, ahead of the scalar
                // values below.
                foreach (var connection in m_WireData.Connections)
                {
                    // The order of these type tests decides which V14 call receives an object that
                    // matches more than one of them.
                    if (connection is ConnectionToReferenceDataCurrent)
                    {
                        ConnectionToReferenceDataCurrent conn = (ConnectionToReferenceDataCurrent)connection;
                        success &= m_ExchangeWire.AddConnectionToReference(conn.ReferenceUId);
                    }
                    else if (connection is ConnectionToCallPartParameterDataCurrent)
                    {
                        ConnectionToCallPartParameterDataCurrent conn = (ConnectionToCallPartParameterDataCurrent)connection;
                        // PartUId and CommentId must hold values here, because Value throws on an
                        // empty nullable.
                        success &= m_ExchangeWire.AddConnectionToCallPartParameter(conn.ConnectionName, conn.PartUId.Value, conn.CommentId.Value, conn.CommentString);
                    }
                    else if (connection is ConnectionToPartDataCurrent)
                    {
                        ConnectionToPartDataCurrent conn = (ConnectionToPartDataCurrent)connection;
                        success &= m_ExchangeWire.AddConnectionToPart(conn.ConnectionName, conn.PartUId.Value, conn.CommentId.Value, conn.CommentString);
                    }
                    else
                    {
                        // An unknown connection type makes the result false but does not stop the
                        // loop, so the remaining connections are still forwarded.
                        success = false;
                        this.Dependency.ErrorFeedback.LogPartError(
                            ErrorKind.ConnectionFailed,
                            ErrorFeedbackExtension.GetNewExtendedErrorInfo(null, null, null, null, null, null, null, "ConnectionType", null, null, null, null, null));
                    }
                }
            }

            // Values that were never set stay null and are skipped, so V14 receives only the data
            // that was actually added.
            if (m_WireData.IsPowerline != null)
            {
                success &= m_ExchangeWire.AddIsPowerline((bool)m_WireData.IsPowerline);
            }

            if (m_WireData.Layer != null)
            {
                success &= m_ExchangeWire.AddLayer((ElementLayer)m_WireData.Layer);
            }

            if (m_WireData.UId != null)
            {
                success &= m_ExchangeWire.AddUId((int)m_WireData.UId);
            }

            if (m_WireData.ViewInfo != null)
            {
                ViewInfoDataCurrent viewInfo = m_WireData.ViewInfo;
                success &= m_ExchangeWire.AddViewInfo(viewInfo.Start, viewInfo.Heigth, viewInfo.Width, viewInfo.XPos, viewInfo.YPos);
            }

            // With &= a single failed call makes the result false, yet every later call still
            // runs.
            return success;
        }
    }
}
