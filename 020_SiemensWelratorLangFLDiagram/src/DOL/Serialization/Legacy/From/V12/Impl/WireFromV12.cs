using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.From.V12.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12.Connection;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.From.V12.Impl
{
    /// <summary>
    /// Represents a fbd wire in version V12.
    /// </summary>
    internal class WireFromV12 : BaseFromV12, IExchangeWireV12, IUpdateAndFlushData
    {
        #region Private fields

        /// <summary>
        /// Target wire for the current version; the connections it receives name parts and
        /// references by UId.
        /// </summary>
        private IExchangeWireV14 m_ExchangeWire;
        /// <summary>
        /// Connections are collected in call order and written in that same order.
        /// </summary>
        private WireData m_WireData = new WireData();

        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="exchangeWire">A reference to an exchange object for the current version.</param>
        /// <param name="dependency">A reference to the dependency providing methods for referencing structures.</param>
        public WireFromV12(IExchangeWireV14 exchangeWire, IDependencyV12 dependency)
            : base(dependency)
        {
            if (exchangeWire == null)
            {
                throw new ArgumentNullException("exchangeWire");
            }
            m_ExchangeWire = exchangeWire;
        }

        /// <summary>
        /// Adds the UID.
        /// </summary>
        /// <param name="uId">The UID.</param>
        /// <returns>True if successful, false otherwise.</returns>
        public bool AddUId(int uId)
        {
            bool result = true;
            m_WireData.UId = uId;

            return result;
        }

        /// <summary>
        /// Adds whether the wire is a powerline.
        /// </summary>
        /// <param name="isPowerline">True if powerline, false otherwise.</param>
        /// <returns>True if successful, false otherwise.</returns>
        public bool AddIsPowerline(bool isPowerline)
        {
            bool result = true;
            m_WireData.IsPowerline = isPowerline;

            return result;
        }

        /// <summary>
        /// Adds the connection to a reference.
        /// </summary>
        /// <param name="referenceUId">The reference to which the wire is connected.</param>
        /// <returns>True if successful, false otherwise.</returns>
        public bool AddConnectionToReference(int referenceUId)
        {
            bool result = true;

            // Only the UId of the reference is stored; the reference itself is flushed separately
            // by the net.
            m_WireData.Connections.Add(new ConnectionToReferenceDataV12()
            {
                ReferenceUId = referenceUId
            });

            return result;
        }
        /// <summary>
        /// Adds the connection to a part.
        /// </summary>
        /// <param name="pinName">The pin to which the wire is connected.</param>
        /// <param name="partUId">The part ident to which the wire is connected.</param>
        /// <param name="commentId">The comment ident of the pin to which the wire is connected.</param>
        /// <param name="commentString">The comment string of the pin to which the wire is connected.</param>
        /// <returns>True if successful, false otherwise.</returns>
        public bool AddConnectionToPart(string pinName, int partUId, int commentId, string commentString = null)
        {
            bool result = true;

            // PartUId and CommentId are always set here, which the flush relies on when it reads
            // their Value.
            m_WireData.Connections.Add(new ConnectionToPartDataV12()
            {
                ConnectionName = pinName,
                PartUId = partUId,
                CommentId = commentId,
                CommentString = commentString
            });

            return result;
        }

        /// <summary>
        /// Adds the connection to a call part parameter.
        /// </summary>
        /// <param name="pinName">The pin to which the wire is connected.</param>
        /// <param name="partUId">The part ident to which the wire is connected.</param>
        /// <param name="commentId">The comment ident of the pin to which the wire is connected.</param>
        /// <param name="commentString">The comment string of the pin to which the wire is connected.</param>
        /// <returns>True if successful, false otherwise.</returns>
        public bool AddConnectionToCallPartParameter(string pinName, int partUId, int commentId, string commentString = null)
        {
            bool result = true;

            // Stored as a subtype of the part connection, so the flush has to test for this type
            // before the plain part case.
            m_WireData.Connections.Add(new ConnectionToCallPartParameterDataV12()
            {
                ConnectionName = pinName,
                PartUId = partUId,
                CommentId = commentId,
                CommentString = commentString
            });

            return result;
        }

        /// <summary>
        /// Adds the view info.
        /// </summary>
        /// <param name="start">The start.</param>
        /// <param name="heigth">The heigth.</param>
        /// <param name="width">The width.</param>
        /// <param name="xpos">The xpos.</param>
        /// <param name="ypos">The ypos.</param>
        /// <returns>True if successful, false otherwise.</returns>
        public bool AddViewInfo(bool start, int heigth, int width, int xpos, int ypos)
        {
            bool result = true;

            m_WireData.ViewInfo = new ViewInfoDataV12()
            {
                Start = start,
                Heigth = heigth,
                Width = width,
                XPos = xpos,
                YPos = ypos
            };

            return result;
        }

        /// <summary>
        /// Adds a layer to the wire.
        /// </summary>
        /// <param name="layer">The layer to set.</param>
        /// <returns>
        /// True if succeeded, false otherwise.
        /// </returns>
        public bool AddLayer(ElementLayer layer)
        {
            bool result = true;
            m_WireData.Layer = layer;
            return result;
        }

        #region IUpdateandFlushData implementations

        /// <summary>
        /// Updates and flushes the stored data to the target interface.
        /// </summary>
        /// <returns>True, on success, false otherwise.</returns>
        bool IUpdateAndFlushData.UpdateAndFlushData()
        {
            bool result = true;

            m_WireData.CheckConsistency();

            // Connections are written before the powerline flag, layer, UId and view info.
            if (m_WireData.Connections != null)
            {
                foreach (IBaseConnectionV12 wireConnectionData in m_WireData.Connections)
                {
                    // Type order matters: ConnectionToCallPartParameterDataV12 is a
                    // ConnectionToPartDataV12, so testing the part type first would send parameter
                    // connections to AddConnectionToPart.
                    if (wireConnectionData is ConnectionToReferenceDataV12)
                    {
                        result &= m_ExchangeWire.AddConnectionToReference(((ConnectionToReferenceDataV12)wireConnectionData).ReferenceUId);
                    }
                    else if (wireConnectionData is ConnectionToCallPartParameterDataV12)
                    {
                        ConnectionToCallPartParameterDataV12 callPartParameter = (ConnectionToCallPartParameterDataV12)wireConnectionData;
                        // PartUId.Value and CommentId.Value throw if either is null; the Add
                        // methods always set both.
                        result &= m_ExchangeWire.AddConnectionToCallPartParameter(callPartParameter.ConnectionName, callPartParameter.PartUId.Value, callPartParameter.CommentId.Value, callPartParameter.CommentString);
                    }
                    else
                    {
                        // Every connection that is neither a reference nor a call-part parameter
                        // is cast here, so another IBaseConnectionV12 type would throw
                        // InvalidCastException.
                        ConnectionToPartDataV12 partData = (ConnectionToPartDataV12)wireConnectionData;
                        result &= m_ExchangeWire.AddConnectionToPart(partData.ConnectionName, partData.PartUId.Value, partData.CommentId.Value, partData.CommentString);
                    }
                }
            }

            // Every write is combined with &=, so one failure makes the result false while the
            // remaining values are still written.
            if (m_WireData.IsPowerline.HasValue)
            {
                result &= m_ExchangeWire.AddIsPowerline(m_WireData.IsPowerline.Value);
            }
            if (m_WireData.Layer.HasValue)
            {
                result &= m_ExchangeWire.AddLayer(m_WireData.Layer.Value);
            }
            if (m_WireData.UId.HasValue)
            {
                result &= m_ExchangeWire.AddUId(m_WireData.UId.Value);
            }
            if (m_WireData.ViewInfo != null)
            {
                ViewInfoDataV12 viewInfoData = m_WireData.ViewInfo;
                result &= m_ExchangeWire.AddViewInfo(viewInfoData.Start, viewInfoData.Heigth, viewInfoData.Width, viewInfoData.XPos, viewInfoData.YPos);
            }

            return result;
        }

        #endregion
    }
}
