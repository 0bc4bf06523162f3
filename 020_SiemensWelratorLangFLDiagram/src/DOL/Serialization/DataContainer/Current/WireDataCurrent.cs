/*
 * Holds one wire's data for the current format and writes it to a wire exchange. CheckConsistency
 * requires the UId, layer and powerline flag to be set, and the two CopyTo methods copy the set
 * fields into either the current exchange or the EOM exchange, dispatching each connection on its
 * runtime type. Both return the AND of the exchange's results, and the remaining Add calls still
 * run after one of them fails.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairUIds.Algo;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.EOM.Algorithm.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.EOM.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.EOM.Interface.Sync;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current
{
    #region Class WireData
    internal class WireDataCurrent
    {
        public WireDataCurrent()
        {
        }

        #region IWire members
        public int? UId
        {
            get { return m_UId; }
            set { m_UId = value; }
        }

        public bool? IsPowerline
        {
            get { return m_IsPowerline; }
            set { m_IsPowerline = value; }
        }

        /// <summary>
        /// Starts as an empty list; the setter accepts null, which both CopyTo methods treat as
        /// having no connections.
        /// </summary>
        public IList<IBaseConnectionCurrent> Connections
        {
            get { return m_Connections; }
            set { m_Connections = value; }
        }

        public ViewInfoDataCurrent ViewInfo
        {
            get { return m_ViewInfo; }
            set { m_ViewInfo = value; }
        }

        public ElementLayer? Layer
        {
            get { return m_Layer; }
            set { m_Layer = value; }
        }

        /// <summary>
        /// Checks the UId, then the layer, then the powerline flag, and throws NetException for the
        /// first one that is missing; connections and view info are not checked.
        /// </summary>
        public void CheckConsistency()
        {
            if (!m_UId.HasValue)
                throw new NetException("missing UId");
            if (!m_Layer.HasValue)
                throw new NetException("missing layer");
            if (!m_IsPowerline.HasValue)
                throw new NetException("missing is powerline");
        }

        /// <summary>
        /// Writes UId, powerline flag, connections, view info and layer in that order, skipping
        /// null fields. Using &amp;= rather than &amp;&amp; keeps each later Add running after one
        /// returns false.
        /// </summary>
        public bool CopyTo(IExchangeWireCurrent wireSerializer)
        {
            bool ret = true;
            if (m_UId != null)
                ret &= wireSerializer.AddUId(m_UId.Value);
            if (m_IsPowerline != null)
                ret &= wireSerializer.AddIsPowerline(m_IsPowerline.Value);
            if (m_Connections != null)
                foreach (IBaseConnectionCurrent baseConnection in m_Connections)
                {
                    // The call part parameter type must be tested before
                    // ConnectionToPartDataCurrent, because it derives from it and the second test
                    // would match it too.
                    if (baseConnection is ConnectionToCallPartParameterDataCurrent)
                    {
                        ConnectionToCallPartParameterDataCurrent conToPart = (ConnectionToCallPartParameterDataCurrent) baseConnection;
                        // PartUId must be set or .Value throws InvalidOperationException; a
                        // missing comment id is written as 0.
                        ret &= wireSerializer.AddConnectionToCallPartParameter(conToPart.ConnectionName, 
                            conToPart.PartUId.Value,
                            conToPart.CommentId.HasValue ? conToPart.CommentId.Value : 0, 
                            conToPart.CommentString);
                    }
                    else if (baseConnection is ConnectionToPartDataCurrent)
                    {
                        ConnectionToPartDataCurrent conToPart = (ConnectionToPartDataCurrent)baseConnection;

                        ret &= wireSerializer.AddConnectionToPart(conToPart.ConnectionName, 
                            conToPart.PartUId.Value,
                            conToPart.CommentId.HasValue ? conToPart.CommentId.Value : 0,
                            conToPart.CommentString);
                    }
                    else
                    {
                        // Any connection that is neither kind of part connection is taken as a
                        // reference connection; a connection of some other type makes this cast
                        // throw InvalidCastException.
                        ConnectionToReferenceDataCurrent conToRef = (ConnectionToReferenceDataCurrent) baseConnection;

                        ret &= wireSerializer.AddConnectionToReference(conToRef.ReferenceUId);
                    }
                }
            if (m_ViewInfo != null)
                ret &= wireSerializer.AddViewInfo(m_ViewInfo.Start, m_ViewInfo.Heigth, m_ViewInfo.Width, m_ViewInfo.XPos, m_ViewInfo.YPos);
            // The result of AddLayer is not combined into ret, so a failure there does not change
            // the return value.
            if (m_Layer != null)
                wireSerializer.AddLayer(m_Layer.Value);
            return ret;
        }

        /// <summary>
        /// Works like the current CopyTo but passes no comment strings and writes no view info or
        /// layer.
        /// </summary>
        public bool CopyTo(IExchangeWireEOM wireSerializer)
        {
            bool ret = true;
            if (m_UId != null)
                ret &= wireSerializer.AddUId(m_UId.Value);
            if (m_IsPowerline != null)
                ret &= wireSerializer.AddIsPowerline(m_IsPowerline.Value);
            if (m_Connections != null)
                foreach (IBaseConnectionCurrent baseConnection in m_Connections)
                {
                    if (baseConnection is ConnectionToCallPartParameterDataCurrent)
                    {
                        ConnectionToCallPartParameterDataCurrent conToPart = (ConnectionToCallPartParameterDataCurrent)baseConnection;
                        ret &= wireSerializer.AddConnectionToCallPartParameter(conToPart.ConnectionName,
                            conToPart.PartUId.Value,
                            conToPart.CommentId.HasValue ? conToPart.CommentId.Value : 0);
                    }
                    else if (baseConnection is ConnectionToPartDataCurrent)
                    {
                        ConnectionToPartDataCurrent conToPart = (ConnectionToPartDataCurrent)baseConnection;

                        ret &= wireSerializer.AddConnectionToPart(conToPart.ConnectionName,
                            conToPart.PartUId.Value,
                            conToPart.CommentId.HasValue ? conToPart.CommentId.Value : 0);
                    }
                    else
                    {
                        ConnectionToReferenceDataCurrent conToRef = (ConnectionToReferenceDataCurrent)baseConnection;

                        ret &= wireSerializer.AddConnectionToReference(conToRef.ReferenceUId);
                    }
                }
            return ret;
        }
        #endregion

        #region private data members
        /// <summary>
        /// Nullable so CheckConsistency can tell an unset value from a set one.
        /// </summary>
        private int? m_UId;
        private bool? m_IsPowerline;
        private IList<IBaseConnectionCurrent> m_Connections = new List<IBaseConnectionCurrent>();
        private ViewInfoDataCurrent m_ViewInfo;
        private ElementLayer? m_Layer;
        #endregion
    }
    #endregion
}
