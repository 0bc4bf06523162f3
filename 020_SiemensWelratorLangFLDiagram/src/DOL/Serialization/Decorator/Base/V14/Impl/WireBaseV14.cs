/*
 * Buffers one FLD wire for a V14 net, holding a UId, a powerline flag, view info, a layer and a
 * list of connections, and hands it to a decorated wire exchange on flush. As with the part and
 * reference buffers, Create fetches the decorated wire from the factory delegate, FlushData copies
 * the container into it with CopyTo, and Purge nulls both. Only UpdateData is virtual; flush,
 * purge and create are fixed in the explicit interface members and cannot be overridden.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.V14.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.V14.Impl {

    internal class WireBaseV14 : IExchangeWireV14, IFlushDataV14, IUpdateDataV14, IIntegerUIdElementV14, IPurgeDataV14, ICreateExchangeToDecorateV14 {

        private NetBaseV14 m_NetBase;
        private IExchangeWireV14 m_WireExchangeToDecorate;
        private Func<IExchangeWireV14> m_CreateWireExchangeToDecorate;
        /// <summary>
        /// Allocated up front so Add calls work before Create; after Purge it is null, and UId,
        /// Connections and the Add methods would throw.
        /// </summary>
        private DataContainer.V14.WireDataV14 m_WireData = new DataContainer.V14.WireDataV14();

        public WireBaseV14(NetBaseV14 netBase, Func<IExchangeWireV14> createWireExchangeToDecorate) {
            if (netBase == null) {
                throw new ArgumentNullException("netBase");
            }
            if (createWireExchangeToDecorate == null) {
                throw new ArgumentNullException("createWireExchangeToDecorate");
            }
            m_NetBase = netBase;
            m_CreateWireExchangeToDecorate = createWireExchangeToDecorate;
        }

        protected NetBaseV14 NetBase {
            get { return m_NetBase; }
        }

        protected IExchangeWireV14 WireExchangeToDecorate {
            get {
                return m_WireExchangeToDecorate;
            }
        }

        protected DataContainer.V14.WireDataV14 WireData {
            get { return m_WireData; }
        }

        public int? UId {
            get { return m_WireData.UId; }
        }

        public IList<IBaseConnectionV14> Connections {
            get { return m_WireData.Connections; }
        }

        protected virtual bool UpdateData() {
            return true;
        }

        /// <summary>
        /// This explicit implementation calls the virtual UpdateData, so overriding UpdateData
        /// takes effect through the interface.
        /// </summary>
        bool IUpdateDataV14.UpdateData() {
            return UpdateData();
        }

        bool IFlushDataV14.FlushData() {
            bool success = true;
            // A flush before Create logs WireDoesNotExist and returns false without calling
            // CopyTo.
            if (m_WireExchangeToDecorate == null) {
                m_NetBase.ErrorFeedback.LogWireError(ErrorKind.WireDoesNotExist, null);
                success = false;
            }
            success = success && m_WireData.CopyTo(m_WireExchangeToDecorate);
            return success;
        }

        bool IPurgeDataV14.Purge() {
            bool success = true;
            // Purge always reports success; a flush afterwards finds no decorated wire, logs
            // WireDoesNotExist and never touches the null buffer.
            m_WireData = null;
            m_WireExchangeToDecorate = null;
            return success;
        }

        bool ICreateExchangeToDecorateV14.Create() {
            bool success = true;
            // Each call invokes the factory again, replacing any decorated wire obtained earlier.
            m_WireExchangeToDecorate = m_CreateWireExchangeToDecorate();
            return success;
        }

        public bool AddUId(int uId) {
            m_WireData.UId = uId;
            return true;
        }

        public bool AddIsPowerline(bool isPowerline) {
            m_WireData.IsPowerline = isPowerline;
            return true;
        }

        public bool AddConnectionToReference(int referenceUId) {
            // A reference connection stores only the reference UId; no pin name is recorded for
            // it.
            m_WireData.Connections.Add(new ConnectionToReferenceDataV14() {
                ReferenceUId = referenceUId,
            });
            return true;
        }

        public bool AddConnectionToPart(string pinName, int partUId, int commentId, string commentString = null) {
            // Part connections record the pin, part UId and comment id; commentString stays null
            // when the caller passes no text.
            m_WireData.Connections.Add(new ConnectionToPartDataV14() {
                ConnectionName = pinName,
                PartUId = partUId,
                CommentId = commentId,
                CommentString = commentString
            });
            return true;
        }

        public bool AddConnectionToCallPartParameter(string pinName, int partUId, int commentId, string commentString = null) {
            // Same fields as a part connection, but stored as a call part parameter connection so
            // the two kinds stay distinguishable in the list.
            m_WireData.Connections.Add(new ConnectionToCallPartParameterDataV14() {
                ConnectionName = pinName,
                PartUId = partUId,
                CommentId = commentId,
                CommentString = commentString
            });
            return true;
        }

        public bool AddViewInfo(bool start, int heigth, int width, int xpos, int ypos) {
            // View info is replaced as a whole, so the last call wins.
            m_WireData.ViewInfo = new DataContainer.V14.ViewInfoDataV14() {
                Start = start,
                Heigth = heigth,
                Width = width,
                XPos = xpos,
                YPos = ypos
            };
            return true;
        }

        public bool AddLayer(ElementLayer layer) {
            m_WireData.Layer = layer;
            return true;
        }

    }

}
