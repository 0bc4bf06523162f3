/*
 * Buffers the properties of one FLD part for a V14 net: each Add method writes into a PartDataV14
 * container and returns true, and nothing reaches the decorated part exchange until the net drives
 * the lifecycle interfaces. Create obtains the decorated part from the factory delegate, FlushData
 * copies the buffered data into it, and Purge drops both the buffer and the decorated part. The
 * explicit interface members forward to protected virtual methods, so subclasses change each step
 * by overriding them. After Purge the container is null, so UId and every Add method would throw
 * NullReferenceException.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.V14.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14.TemplateVariable;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.V14.Impl {

    internal class PartBaseV14 : IExchangePartV14, IFlushDataV14, IUpdateDataV14, IIntegerUIdElementV14, IPurgeDataV14, ICreateExchangeToDecorateV14 {

        private NetBaseV14 m_NetBase;
        private IExchangePartV14 m_PartExchangeToDecorate;
        /// <summary>
        /// Factory for the decorated part; it is invoked on each Create call, so calling Create
        /// twice replaces the earlier part.
        /// </summary>
        private Func<IExchangePartV14> m_CreatePartExchangeToDecorate;
        /// <summary>
        /// Created together with the object so Add calls can run before Create; scalar Add methods
        /// overwrite earlier values, while list Add methods append and keep duplicates.
        /// </summary>
        private DataContainer.V14.PartDataV14 m_PartData = new DataContainer.V14.PartDataV14();

        public PartBaseV14(NetBaseV14 netBase, Func<IExchangePartV14> createPartExchangeToDecorate) {
            if (netBase == null) {
                throw new ArgumentNullException("netBase");
            }
            if (createPartExchangeToDecorate == null) {
                throw new ArgumentNullException("createPartExchangeToDecorate");
            }
            m_NetBase = netBase;
            m_CreatePartExchangeToDecorate = createPartExchangeToDecorate;
        }

        protected NetBaseV14 NetBase {
            get { return m_NetBase; }
        }

        protected DataContainer.V14.PartDataV14 PartData {
            get { return m_PartData; }
            // Lets a subclass replace the whole buffer, for example with a derived container,
            // before FlushData copies it.
            set { m_PartData = value; }
        }

        protected IExchangePartV14 PartExchangeToDecorate {
            get {
                return m_PartExchangeToDecorate;
            }
        }

        public int? UId {
            get { return m_PartData.UId; }
        }

        protected virtual bool UpdateData() {
            // The base part has no derived data to compute; overrides can prepare the buffer here
            // before the flush.
            return true;
        }

        protected virtual bool FlushData() {
            bool success = true;
            // A flush before Create finds no decorated part: it logs PartDoesNotExist and, through
            // the short-circuit below, skips CopyTo.
            if (m_PartExchangeToDecorate == null) {
                m_NetBase.ErrorFeedback.LogPartError(ErrorKind.PartDoesNotExist, null);
                success = false;
            }
            success = success && m_PartData.CopyTo(m_PartExchangeToDecorate);
            return success;
        }

        protected virtual bool Purge() {
            bool success = true;
            m_PartData = null;
            m_PartExchangeToDecorate = null;
            return success;
        }

        protected virtual void Create() {
            m_PartExchangeToDecorate = m_CreatePartExchangeToDecorate();
        }

        public bool AddUId(int uId) {
            m_PartData.UId = uId;
            return true;
        }

        public bool AddGate(string gate) {
            m_PartData.Gate = gate;
            return true;
        }

        public bool AddDisableENO(bool disableENO) {
            m_PartData.DisableENO = disableENO;
            return true;
        }

        public bool AddCommentId(int commentId) {
            m_PartData.CommentId = commentId;
            return true;
        }

        public bool AddTemplateCardinality(string variableName, int cardinality) {
            // Each call adds an entry, so repeated calls for the same variable name produce
            // several entries.
            m_PartData.TemplateCardinalities.Add(new TemplateCardinalityV14() {
                Cardinality = cardinality,
                Name = variableName
            });
            return true;
        }

        public bool AddTemplateOperation(string variableName, string operation) {
            m_PartData.TemplateOperations.Add(new TemplateOperationV14() {
                Operation = operation,
                Name = variableName
            });
            return true;
        }

        public bool AddTemplateType(string variableName, ISplSwType ost, bool isAuto) {
            m_PartData.TemplateTypes.Add(new TemplateTypeV14() {
                Type = ost,
                Name = variableName,
                Auto = isAuto
            });
            return true;
        }

        public bool AddEquation(bool valid, string equation) {
            // The valid flag and equation text are replaced together as one container.
            m_PartData.Equation = new EquationContainerV14() {
                Equation = equation,
                Valid = valid
            };
            return true;
        }

        public bool AddViewInfo(bool start, int heigth, int width, int xpos, int ypos) {
            m_PartData.ViewInfo = new DataContainer.V14.ViewInfoDataV14() {
                Start = start,
                Heigth = heigth,
                Width = width,
                XPos = xpos,
                YPos = ypos,
            };
            return true;
        }

        public bool AddNegationForConnection(string pinName) {
            m_PartData.NegatedConnections.Add(new ConnectionToPartDataV14() {
                ConnectionName = pinName
            });
            return true;
        }

        public bool AddInvisibleForConnection(string pinName) {
            m_PartData.InvisibleConnections.Add(new ConnectionToPartDataV14() {
                ConnectionName = pinName
            });
            return true;
        }

        public bool AddLayer(ElementLayer layer) {
            m_PartData.Layer = layer;
            return true;
        }

        public bool AddCommentString(string comment) {
            m_PartData.CommentString = comment;
            return true;
        }

        bool IUpdateDataV14.UpdateData() {
            var result = true;
            // Because result is fixed to true, the non-short-circuit & returns exactly what the
            // virtual method returns.
            return result & UpdateData();
        }

        bool IFlushDataV14.FlushData() {
            var result = true;
            return result & FlushData();
        }

        bool IPurgeDataV14.Purge() {
            var result = true;
            return result & Purge();
        }

        bool ICreateExchangeToDecorateV14.Create() {
            var result = true;
            // Create has no result of its own, so this wrapper reports success even if the factory
            // yields null; the later flush then logs the missing part.
            Create();
            return result;
        }

    }

}
