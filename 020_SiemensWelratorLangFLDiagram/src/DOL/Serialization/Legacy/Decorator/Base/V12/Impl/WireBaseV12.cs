/*
 * Acts as a decorator for a wire in the V12 legacy format: the IExchangeWireV12 Add methods record
 * the wire's UId, powerline flag, view info, layer and connections in a WireData, and flushing
 * copies that container into an inner wire exchange created by the factory given to the
 * constructor. Create must run through ICreateExchangeToDecorateV12 before FlushData, otherwise
 * WireDoesNotExist is logged and false is returned. Purge clears both the data and the inner
 * exchange. Unlike the part and reference decorators, update, flush and purge are written directly
 * in explicit interface methods with no virtual hooks, so derived classes cannot override them.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Impl
{
    [System.Diagnostics.DebuggerDisplay("UId={WireData.UId ?? 0}, Connections={WireData.Connections.Count}, {GetType().FullName}")]
    internal class WireBaseV12 : IExchangeWireV12,
                                 IFlushDataV12,
                                 IUpdateDataV12,
                                 IIntegerUIdElementV12,
                                 IPurgeDataV12,
                                 ICreateExchangeToDecorateV12
    {
        /// <summary>
        /// Stores the factory only; no inner exchange exists until Create is called.
        /// </summary>
        public WireBaseV12(NetBaseV12 netBase, Func<IExchangeWireV12> createWireExchangeToDecorate)
        {
            if (netBase == null)
            {
                throw new System.ArgumentNullException("netBase");
            }
            if (createWireExchangeToDecorate == null)
            {
                throw new System.ArgumentNullException("createWireExchangeToDecorate");
            }
            m_NetBase = netBase;
            m_CreateWireExchangeToDecorate = createWireExchangeToDecorate;
        }

        protected NetBaseV12 NetBase
        {
            get
            {
                return m_NetBase;
            }
        }

        protected IExchangeWireV12 WireExchangeToDecorate
        {
            get
            {
                return m_WireExchangeToDecorate;
            }
        }

        protected WireData WireData
        {
            get
            {
                return m_WireData;
            }
        }

        #region IIntegerUIdElementV12 Members
        /// <summary>
        /// Reads the UId held by the data container; after Purge this and Connections fail because
        /// the container is null.
        /// </summary>
        public Nullable<int> UId
        {
            get
            {
                return m_WireData.UId;
            }
        }
        /// <summary>
        /// Exposes the data container's connection list, into which the Add methods put reference,
        /// part and call part parameter connections.
        /// </summary>
        public IList<IBaseConnectionV12> Connections
        {
            get
            {
                return m_WireData.Connections;
            }
        }
        #endregion

        #region IUpdateDataV12 Members
        /// <summary>
        /// Nothing is prepared for a wire, so updating always succeeds.
        /// </summary>
        bool IUpdateDataV12.UpdateData()
        {
            return true;
        }
        #endregion

        #region IFlushDataV12 Members
        bool IFlushDataV12.FlushData()
        {
            bool result = true;
            if (m_WireExchangeToDecorate == null)
            {
                NetBase.ErrorFeedback.LogWireError(ErrorKind.WireDoesNotExist);
                result = false;
            }
            // && skips CopyTo when the inner exchange is missing, so it is never given a null
            // target.
            result = result && m_WireData.CopyTo(m_WireExchangeToDecorate);
            return result;
        }
        #endregion

        #region IPurgeDataV12 Members
        bool IPurgeDataV12.Purge()
        {
            bool result = true;

            m_WireData = null;
            m_WireExchangeToDecorate = null;

            return result;
        }
        #endregion

        #region IExchangeWireV12 Members
        public bool AddUId(int uId)
        {
            m_WireData.UId = uId;
            return true;
        }

        public bool AddIsPowerline(bool isPowerline)
        {
            m_WireData.IsPowerline = isPowerline;
            return true;
        }

        public bool AddConnectionToReference(int referenceUId)
        {
            // Each call adds a new connection without looking for an existing one; one wire may
            // mix all three connection kinds.
            m_WireData.Connections.Add(new ConnectionToReferenceDataV12
            {
                ReferenceUId = referenceUId
            });
            return true;
        }

        /// <summary>
        /// commentString defaults to null when the caller has no comment text; only commentId must
        /// be given.
        /// </summary>
        public bool AddConnectionToPart(string pinName, int partUId, int commentId, string commentString = null)
        {
            m_WireData.Connections.Add(new ConnectionToPartDataV12
            {
                ConnectionName = pinName,
                PartUId = partUId,
                CommentId = commentId,
                CommentString = commentString
            });
            return true;
        }

        public bool AddConnectionToCallPartParameter(string pinName, int partUId, int commentId, string commentString = null)
        {
            // Same fields as a part connection; only the container type marks the pin as a call
            // part parameter.
            m_WireData.Connections.Add(new ConnectionToCallPartParameterDataV12
            {
                ConnectionName = pinName,
                PartUId = partUId,
                CommentId = commentId,
                CommentString = commentString
            });
            return true;
        }

        /// <summary>
        /// Replaces any view info set earlier instead of adding another.
        /// </summary>
        public bool AddViewInfo(bool start, int heigth, int width, int xpos, int ypos)
        {
            m_WireData.ViewInfo = new ViewInfoDataV12
            {
                Start = start,
                Heigth = heigth,
                Width = width,
                XPos = xpos,
                YPos = ypos
            };
            return true;
        }

        public bool AddLayer(Siemens.Welrator.PlcLanguages.FLGraphicEditor.ElementLayer layer)
        {
            m_WireData.Layer = layer;
            return true;
        }
        #endregion

        #region ICreateExchangeToDecorateV12 Members
        bool ICreateExchangeToDecorateV12.Create()
        {
            bool result = true;
            // Each call replaces the inner exchange with a new one from the factory; a null result
            // is only noticed at flush time.
            m_WireExchangeToDecorate = m_CreateWireExchangeToDecorate();
            return result;
        }
        #endregion

        private NetBaseV12 m_NetBase;
        private IExchangeWireV12 m_WireExchangeToDecorate;
        private Func<IExchangeWireV12> m_CreateWireExchangeToDecorate;

        /// <summary>
        /// Created up front so the Add methods can be called before Create.
        /// </summary>
        private WireData m_WireData = new WireData();
    }
}
