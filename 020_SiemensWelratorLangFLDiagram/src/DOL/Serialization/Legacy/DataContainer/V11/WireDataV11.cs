/*
 * Collects the V11 data of one wire and writes it to a V11 wire serializer. The wire's connections
 * are held as IBaseConnectionV11 entries of three kinds: to a part pin, to a call-part parameter,
 * or to a reference. CopyTo sends each kind to its own serializer method. CheckConsistency throws
 * a NetException when UId, layer or the powerline flag is missing, and CopyTo does not call it.
 */
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V11.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V11;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V11
{
    class WireDataV11
    {
        private int? m_UId;
        private bool? m_IsPowerline;
        /// <summary>
        /// CopyTo skips a null list, but each entry must be non-null and one of the three
        /// connection types.
        /// </summary>
        private IList<IBaseConnectionV11> m_Connections = new List<IBaseConnectionV11>();
        private ViewInfoDataV11 m_ViewInfo;
        private ElementLayer? m_Layer;

        public WireDataV11()
        {

        }
         
        #region Properties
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

        public IList<IBaseConnectionV11> Connections
        {
            get { return m_Connections; }
            set { m_Connections = value; }
        }

        public ViewInfoDataV11 ViewInfo
        {
            get { return m_ViewInfo; }
            set { m_ViewInfo = value; }
        }

        public ElementLayer? Layer
        {
            get { return m_Layer; }
            set { m_Layer = value; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Only the first missing value is reported, checked in the order UId, layer, powerline
        /// flag.
        /// </summary>
        public void CheckConsistency()
        {
            if (!m_UId.HasValue)
            {
                throw new NetException("missing UId");
            }
            if (!m_Layer.HasValue)
            {
                throw new NetException("missing layer");
            }
            if (!m_IsPowerline.HasValue)
            {
                throw new NetException("missing is powerline");
            }
        }
        
        public bool CopyTo(IExchangeWireV11 wireSerializer)
        {
            bool successfull = true;

            if (m_UId.HasValue)
            {
                wireSerializer.AddUId(m_UId.Value);
            }
            if (m_IsPowerline.HasValue)
            {
                wireSerializer.AddIsPowerline(m_IsPowerline.Value);
            }
            if (m_Connections != null)
            {
                foreach (IBaseConnectionV11 conn in m_Connections)
                {
                    // The parameter subtype must be tested before its base
                    // ConnectionToPartDataV11. Otherwise the base test would also match it and
                    // send it to AddConnectionToPart.
                    if (conn is ConnectionToCallPartParameterDataV11)
                    {
                        ConnectionToCallPartParameterDataV11 ctpconn = (ConnectionToCallPartParameterDataV11)conn;
                        // PartUId.Value throws InvalidOperationException when the part UId is
                        // unset. A missing comment id is sent as 0, so CommentId null and
                        // CommentId 0 look the same to the serializer.
                        wireSerializer.AddConnectionToCallPartParameter(ctpconn.ConnectionName,
                            ctpconn.PartUId.Value, ctpconn.CommentId.HasValue ? ctpconn.CommentId.Value : 0, ctpconn.CommentString);
                    }
                    else if (conn is ConnectionToPartDataV11)
                    {
                        ConnectionToPartDataV11 ctpconn = (ConnectionToPartDataV11)conn;
                        wireSerializer.AddConnectionToPart(ctpconn.ConnectionName, ctpconn.PartUId.Value,
                            ctpconn.CommentId.HasValue ? ctpconn.CommentId.Value : 0, ctpconn.CommentString);
                    }
                    else
                    {
                        // A null entry fails here with NullReferenceException, and any other
                        // IBaseConnectionV11 type fails with InvalidCastException.
                        wireSerializer.AddConnectionToReference(((ConnectionToReferenceDataV11)conn).ReferenceUId);
                    }
                }
            }
            if (m_ViewInfo != null)
            {
                wireSerializer.AddViewInfo(m_ViewInfo.Start, m_ViewInfo.Heigth, m_ViewInfo.Width, m_ViewInfo.XPos, m_ViewInfo.YPos);
            }
            if (m_Layer.HasValue)
            {
                wireSerializer.AddLayer(m_Layer.Value);
            }
            return successfull;
        }
        #endregion
    }
}
