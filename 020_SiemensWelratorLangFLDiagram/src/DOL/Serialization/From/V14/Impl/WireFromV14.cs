/*
 * Buffers the endpoints and attributes of a wire received through the V14 exchange interface and
 * replays them onto a current-version wire. Connection calls append typed entries to one list in
 * WireDataV14, so endpoint order is kept; the other Add methods overwrite single values. Every Add
 * method returns true. UpdateAndFlushData checks consistency, forwards each connection through the
 * call that matches its entry type, and then forwards the powerline flag, layer, UId and view
 * info.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.From.V14.Dependency;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.From.V14.Impl
{
    internal class WireFromV14 : BaseFromV14, IExchangeWireV14, IUpdateAndFlushDataFromV14
    {
        /// <summary>
        /// Receives every forwarded value; this wrapper writes to it only during flushing.
        /// </summary>
        private readonly IExchangeWireCurrent m_ExchangeWire;
        private readonly WireDataV14 m_WireData = new WireDataV14();

        public WireFromV14(IExchangeWireCurrent exchangeWire, IDependencyFromV14 dependency) : base(dependency)
        {
            if (exchangeWire == null) throw new ArgumentNullException("exchangeWire");
            m_ExchangeWire = exchangeWire;
        }

        #region IExchangeWireV14 Members

        public Boolean AddUId(Int32 uId)
        {
            var result = true;

            m_WireData.UId = uId;

            return result;
        }

        public Boolean AddIsPowerline(Boolean isPowerline)
        {
            var result = true;

            m_WireData.IsPowerline = isPowerline;

            return result;
        }

        /// <summary>
        /// A reference endpoint is identified by its UId alone; no pin name or comment is kept.
        /// </summary>
        public Boolean AddConnectionToReference(Int32 referenceUId)
        {
            var result = true;

            m_WireData.Connections.Add(new ConnectionToReferenceDataV14 { ReferenceUId = referenceUId } );

            return result;
        }

        /// <summary>
        /// A part endpoint keeps pin name, part UId and comment id; commentString defaults to null
        /// and is passed on unchanged.
        /// </summary>
        public Boolean AddConnectionToPart(String pinName, Int32 partUId, Int32 commentId, String commentString = null)
        {
            var result = true;

            m_WireData.Connections.Add(
                new ConnectionToPartDataV14
                {
                    ConnectionName = pinName,
                    PartUId = partUId,
                    CommentId = commentId,
                    CommentString = commentString
                });

            return result;
        }

        /// <summary>
        /// Same fields as a part connection, but the entry type makes the flush use the call-part
        /// parameter call.
        /// </summary>
        public Boolean AddConnectionToCallPartParameter(String pinName, Int32 partUId, Int32 commentId, String commentString = null)
        {
            var result = true;

            m_WireData.Connections.Add(
                new ConnectionToCallPartParameterDataV14
                {
                    ConnectionName = pinName,
                    PartUId = partUId,
                    CommentId = commentId,
                    CommentString = commentString
                });

            return result;
        }

        public Boolean AddViewInfo(Boolean start, Int32 heigth, Int32 width, Int32 xpos, Int32 ypos)
        {
            var result = true;

            m_WireData.ViewInfo = new ViewInfoDataV14
            {
                Start = start,
                Heigth = heigth,
                Width = width,
                XPos = xpos,
                YPos = ypos
            };

            return result;
        }

        public Boolean AddLayer(ElementLayer layer)
        {
            var result = true;

            m_WireData.Layer = layer;

            return result;
        }

        #endregion

        #region IUpdateAndFlushDataFromV14 Members

        /// <summary>
        /// Every connection and attribute forward runs even after one returns false. For example, a
        /// failed second connection still lets the third connection and the view info go through,
        /// and the result is false.
        /// </summary>
        Boolean IUpdateAndFlushDataFromV14.UpdateAndFlushData()
        {
            var result = true;

            m_WireData.CheckConsistency();

            if (m_WireData.Connections != null)
            {
                foreach (var connection in m_WireData.Connections)
                {
                    // The reference and parameter types are tested before the fallback cast, so
                    // only the remaining entries are treated as part connections. An entry of any
                    // other type would make that cast throw InvalidCastException.
                    if (connection is ConnectionToReferenceDataV14)
                    {
                        result &= m_ExchangeWire.AddConnectionToReference(((ConnectionToReferenceDataV14)connection).ReferenceUId);
                    }
                    else if (connection is ConnectionToCallPartParameterDataV14)
                    {
                        var castedConnection = (ConnectionToCallPartParameterDataV14)connection;
                        // Entries added through this class always have PartUId and CommentId set;
                        // a null value would make Value throw InvalidOperationException.
                        result &= m_ExchangeWire.AddConnectionToCallPartParameter(castedConnection.ConnectionName, castedConnection.PartUId.Value, castedConnection.CommentId.Value, castedConnection.CommentString);
                    }
                    else
                    {
                        var castedConnection = (ConnectionToPartDataV14)connection;
                        result &= m_ExchangeWire.AddConnectionToPart(castedConnection.ConnectionName, castedConnection.PartUId.Value, castedConnection.CommentId.Value, castedConnection.CommentString);
                    }
                }
            }
            // An unset flag or value is skipped, and the view info is forwarded only if
            // AddViewInfo was called.
            if (m_WireData.IsPowerline != null) result &= m_ExchangeWire.AddIsPowerline(m_WireData.IsPowerline.Value);
            if (m_WireData.Layer != null) result &= m_ExchangeWire.AddLayer(m_WireData.Layer.Value);
            if (m_WireData.UId != null) result &= m_ExchangeWire.AddUId(m_WireData.UId.Value);
            if (m_WireData.ViewInfo != null)
            {
                var viewInfo = m_WireData.ViewInfo;
                result &= m_ExchangeWire.AddViewInfo(viewInfo.Start, viewInfo.Heigth, viewInfo.Width, viewInfo.XPos, viewInfo.YPos);
            }

            return result;
        }

        #endregion
    }
}
