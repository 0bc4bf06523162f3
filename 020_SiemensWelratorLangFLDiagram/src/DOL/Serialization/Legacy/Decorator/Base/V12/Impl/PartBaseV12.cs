/*
 * Acts as a decorator for a part in the V12 legacy format: the IExchangePartV12 Add methods store
 * incoming values in a PartDataV12 instead of passing them on, and FlushData later copies the
 * gathered data into an inner part exchange. The inner exchange comes from the factory given to
 * the constructor and exists only after Create has been called through
 * ICreateExchangeToDecorateV12; flushing without it logs PartDoesNotExist and returns false. Purge
 * drops both the data and the inner exchange, after which the Add methods and UId can no longer be
 * used. UpdateData, FlushData, Purge and Create are virtual, so derived decorators can extend each
 * stage.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Impl
{
    [System.Diagnostics.DebuggerDisplay("UId={PartData.UId ?? 0}, Gate={PartData.Gate ?? \"\"}, {GetType().FullName}")]
    internal class PartBaseV12 : IExchangePartV12,
                                 IFlushDataV12,
                                 IUpdateDataV12,
                                 IIntegerUIdElementV12,
                                 IPurgeDataV12,
                                 ICreateExchangeToDecorateV12
    {
        /// <summary>
        /// The factory is only stored here and runs when Create is called, so construction never
        /// builds the inner exchange.
        /// </summary>
        public PartBaseV12(NetBaseV12 netBase, Func<IExchangePartV12> createPartExchangeToDecorate)
        {
            if (netBase == null)
            {
                throw new ArgumentNullException("netBase");
            }
            if (createPartExchangeToDecorate == null)
            {
                throw new ArgumentNullException("createPartExchangeToDecorate");
            }
            m_NetBase = netBase;
            m_CreatePartExchangeToDecorate = createPartExchangeToDecorate;
        }

        protected NetBaseV12 NetBase
        {
            get
            {
                return m_NetBase;
            }
        }

        /// <summary>
        /// The setter lets derived classes replace the whole data container; FlushData and the Add
        /// methods then work on the new one.
        /// </summary>
        protected PartDataV12 PartData
        {
            get
            {
                return m_PartData;
            }
            set
            {
                m_PartData = value;
            }
        }

        protected IExchangePartV12 PartExchangeToDecorate
        {
            get
            {
                return m_PartExchangeToDecorate;
            }
        }

        #region IIntegerUIdElementV12 Members
        /// <summary>
        /// Reads the UId held by the data container; after Purge this fails because the container
        /// is null.
        /// </summary>
        public Nullable<int> UId
        {
            get
            {
                return this.m_PartData.UId;
            }
        }
        #endregion

        /// <summary>
        /// The base step does nothing and reports success; derived classes override it to prepare
        /// data before flushing.
        /// </summary>
        protected virtual bool UpdateData()
        {
            return true;
        }

        protected virtual bool FlushData()
        {
            bool result = true;
            if (m_PartExchangeToDecorate == null)
            {
                NetBase.ErrorFeedback.LogPartError(ErrorKind.PartDoesNotExist);
                result = false;
            }
            // && stops here when the inner exchange is missing, so CopyTo is never handed a null
            // target.
            result = result && m_PartData.CopyTo(m_PartExchangeToDecorate);
            return result;
        }

        protected virtual bool Purge()
        {
            bool result = true;

            // Later FlushData calls then log PartDoesNotExist instead of copying, because the
            // inner exchange is null too.
            m_PartData = null;
            m_PartExchangeToDecorate = null;

            return result;
        }

        protected virtual void Create()
        {
            // Each call asks the factory again and replaces any earlier inner exchange; a null
            // from the factory is not caught here and shows up later in FlushData as
            // PartDoesNotExist.
            m_PartExchangeToDecorate = m_CreatePartExchangeToDecorate();
        }

        #region IExchangePartV12 Members
        /// <summary>
        /// Each Add method stores its value in the data container and returns true; nothing reaches
        /// the inner exchange until FlushData.
        /// </summary>
        public bool AddUId(int uId)
        {
            m_PartData.UId = uId;
            return true;
        }

        public bool AddGate(string gate)
        {
            m_PartData.Gate = gate;
            return true;
        }

        public bool AddDisableENO(bool disableENO)
        {
            m_PartData.DisableENO = disableENO;
            return true;
        }

        public bool AddCommentId(int commentId)
        {
            m_PartData.CommentId = commentId;
            return true;
        }

        public bool AddTemplateCardinality(string variableName, int cardinality)
        {
            // Each call adds a new entry; the code here does not look for an existing entry with
            // the same variable name.
            m_PartData.TemplateCardinalities.Add(new DataContainer.V12.TemplateVariable.TemplateCardinalityV12
            {
                Cardinality = cardinality,
                Name = variableName
            });
            return true;
        }

        public bool AddTemplateOperation(string variableName, string operation)
        {
            m_PartData.TemplateOperations.Add(new DataContainer.V12.TemplateVariable.TemplateOperationV12
            {
                Operation = operation,
                Name = variableName
            });
            return true;
        }

        public bool AddTemplateType(string variableName, ISplSwType ost, bool isAuto)
        {
            m_PartData.TemplateTypes.Add(new DataContainer.V12.TemplateVariable.TemplateTypeV12
            {
                Type = ost,
                Name = variableName,
                Auto = isAuto
            });
            return true;
        }

        public bool AddEquation(bool valid, string equation)
        {
            // Each call replaces the stored equation container rather than adding to it.
            m_PartData.Equation = new DataContainer.V12.TemplateVariable.EquationContainerV12 { Equation = equation, Valid = valid };
            return true;
        }

        public bool AddViewInfo(bool start, int heigth, int width, int xpos, int ypos)
        {
            m_PartData.ViewInfo = new ViewInfoDataV12
            {
                Start = start,
                Heigth = heigth,
                Width = width,
                XPos = xpos,
                YPos = ypos
            };
            return true;
        }

        public bool AddNegationForConnection(string pinName)
        {
            // One entry per call with only the pin name set; no check is made for a pin already
            // listed.
            m_PartData.NegatedConnections.Add(new DataContainer.V12.Connection.ConnectionToPartDataV12()
            {
                ConnectionName = pinName
            });
            return true;
        }
        
        public bool AddInvisibleForConnection(string pinName)
        {
            m_PartData.InvisibleConnections.Add(new DataContainer.V12.Connection.ConnectionToPartDataV12()
            {
                ConnectionName = pinName
            });
            return true;
        }

        public bool AddLayer(Siemens.Welrator.PlcLanguages.FLGraphicEditor.ElementLayer layer)
        {
            m_PartData.Layer = layer;
            return true;
        }

        public bool AddCommentString(string comment)
        {
            m_PartData.CommentString = comment;
            return true;
        }

        #endregion

        #region IUpdateDataV12 Members

        bool IUpdateDataV12.UpdateData()
        {
            bool result = true;
            // true & x equals x, so this returns exactly the virtual UpdateData result; the same
            // holds for FlushData and Purge below.
            return result & UpdateData();
        }
        #endregion

        #region IFlushDataV12 Members
        bool IFlushDataV12.FlushData()
        {
            bool result = true;
            return result & FlushData();
        }
        #endregion

        #region IPurgeDataV12 Members
        bool IPurgeDataV12.Purge()
        {
            bool result = true;
            return result & Purge();
        }
        #endregion

        #region ICreateExchangeToDecorateV12 Members
        bool ICreateExchangeToDecorateV12.Create()
        {
            bool result = true;
            // Returns true whatever the factory produced; a missing inner exchange is only
            // detected at flush time.
            Create();
            return result;
        }
        #endregion

        private NetBaseV12 m_NetBase;
        /// <summary>
        /// Created up front so the Add methods can store values before Create is ever called.
        /// </summary>
        private PartDataV12 m_PartData = new PartDataV12();
        private IExchangePartV12 m_PartExchangeToDecorate;
        private Func<IExchangePartV12> m_CreatePartExchangeToDecorate;
    }
}
