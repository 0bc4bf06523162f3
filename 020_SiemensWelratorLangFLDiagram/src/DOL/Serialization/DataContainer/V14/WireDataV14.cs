/*
 * Holds one wire: its UId, powerline flag, an ordered list of connections to parts, call part
 * parameters or references, its view info and its layer. CheckConsistency demands the UId, layer
 * and powerline flag. CopyTo then writes the values to a V14 wire serializer, choosing an Add
 * method for each connection kind and ANDing all results without stopping at a false one.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14.Connection;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14
{
    internal class WireDataV14
    {
        int? m_UId;
        bool? m_IsPowerline;
        /// <summary>
        /// Starts empty, and CopyTo writes the connections in list order. The setter accepts null,
        /// which CopyTo copes with by skipping the loop.
        /// </summary>
        IList<IBaseConnectionV14> m_Connections = new List<IBaseConnectionV14>();
        ViewInfoDataV14 m_ViewInfo;
        ElementLayer? m_Layer;

        public WireDataV14()
        {
        }
        public int? UId
        {
            get
            {
                return m_UId;
            }
            set
            {
                m_UId = value;
            }
        }

        public bool? IsPowerline
        {
            get
            {
                return m_IsPowerline;
            }
            set
            {
                m_IsPowerline = value;
            }
        }

        public IList<IBaseConnectionV14> Connections
        {
            get
            {
                return m_Connections;
            }
            set
            {
                m_Connections = value;
            }
        }

        public ViewInfoDataV14 ViewInfo
        {
            get
            {
                return m_ViewInfo;
            }
            set
            {
                m_ViewInfo = value;
            }
        }

        public ElementLayer? Layer
        {
            get
            {
                return m_Layer;
            }
            set
            {
                m_Layer = value;
            }
        }

        /// <summary>
        /// Throws NetException for the first of UId, layer and powerline flag that is unset,
        /// checked in that order.
        /// </summary>
        public void CheckConsistency()
        {
            if (m_UId == null)
            {
                throw new NetException("missing UId");
            }
            if (m_Layer == null)
            {
                throw new NetException("missing layer");
            }
            if (m_IsPowerline == null)
            {
                throw new NetException("missing is powerline");
            }
        }

        public bool CopyTo(IExchangeWireV14 wireSerializer)
        {
            bool bOk = true;
            
            if (m_UId != null)
            {
				bOk &= wireSerializer.AddUId( (int) m_UId);
            }
            if (m_IsPowerline != null)
            {
                bOk &= wireSerializer.AddIsPowerline((bool)m_IsPowerline);
            }
            if (m_Connections != null)
            {
                foreach (IBaseConnectionV14 connection in m_Connections)
                {
                    // This subtype test must come before the ConnectionToPartDataV14 test. The
                    // parameter type derives from it, so with the tests swapped, parameter
                    // connections would be written as plain part connections.
                    if (connection is ConnectionToCallPartParameterDataV14)
                    {
                        ConnectionToCallPartParameterDataV14 conn = (ConnectionToCallPartParameterDataV14)connection;
                        // PartUId is cast to int, so a null part UId throws
                        // InvalidOperationException. A null comment id is written as 0; for
                        // example, CommentId null gives 0 and CommentId 7 gives 7.
                        bOk &= wireSerializer.AddConnectionToCallPartParameter(
                        conn.ConnectionName, 
                        (int)conn.PartUId,
                        (int)(conn.CommentId != null ? conn.CommentId : 0), 
                        conn.CommentString);
                    }
                    else if (connection is ConnectionToPartDataV14)
                    {
                        ConnectionToPartDataV14 conn = (ConnectionToPartDataV14)connection;
                        // Uses the same conversions as the parameter branch, so a null part UId
                        // throws and a null comment id becomes 0.
                        bOk &= wireSerializer.AddConnectionToPart(
                        conn.ConnectionName,
                        (int)conn.PartUId,
                        (int)(conn.CommentId != null ? conn.CommentId : 0),
                        conn.CommentString);
                    }
                    else
                    {
                        // Any connection that is neither part kind is cast to the reference type,
                        // so any other IBaseConnectionV14 implementation throws
                        // InvalidCastException here.
                        ConnectionToReferenceDataV14 conn = (ConnectionToReferenceDataV14)connection;
                        bOk &= wireSerializer.AddConnectionToReference(conn.ReferenceUId);
                    }
                }
            }
            // The view info is optional; when it is null, no AddViewInfo call is made.
            if (m_ViewInfo != null)
            {
				bOk &= wireSerializer.AddViewInfo(
                    m_ViewInfo.Start,
                    m_ViewInfo.Heigth, 
                    m_ViewInfo.Width, 
                    m_ViewInfo.XPos, 
                    m_ViewInfo.YPos);
            }

            if (m_Layer != null)
            {
                // The result of AddLayer is folded into bOk.
                bOk &= wireSerializer.AddLayer((ElementLayer)m_Layer);
            }
            return bOk;
        }
    }
}
