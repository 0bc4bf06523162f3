/*
 * Collects the settings of one part in a PartDataCurrent through the Add* methods, such as UId,
 * gate, template variables, view info and connection flags. The part in the decorated exchange is
 * only created later by Create, from the function handed in by the net. FlushData then copies the
 * collected data into that exchange part and replays the template types given as strings. Create
 * must run before FlushData; otherwise the flush logs PartDoesNotExist and fails. Purge drops both
 * the data and the exchange part.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.FromEOM.Implementation;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.TemplateVariable;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.EOM.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.EOM.Impl
{

    [DebuggerDisplay("UId={PartData.UId ?? 0}, Gate={PartData.Gate ?? \"\"}, {GetType().FullName}")]
    internal class PartBaseEOM : IExchangePartEOM, IFlushDataEOM, IUpdateDataEOM, IIntegerUIdElementEOM, IPurgeDataEOM, ICreateExchangeToDecorateEOM
    {
        private NetBaseEOM m_NetBase;
        private PartDataCurrent m_PartData = new PartDataCurrent();
        private IExchangePartEOM m_PartExchangeToDecorate;
        private Func<IExchangePartEOM> m_CreatePartExchangeToDecorate;
        /// <summary>
        /// Template types given with an operand type name. They are kept apart from PartData and
        /// replayed one by one on the decorated part during FlushData.
        /// </summary>
        private IList<TemplateTypeContainerEOM> m_TemplateTypes;

        /// <summary>
        /// Both arguments are required, and a null one throws ArgumentNullException. The net also
        /// supplies the error feedback that FlushData uses.
        /// </summary>
        public PartBaseEOM(NetBaseEOM netBase, Func<IExchangePartEOM> createPartExchangeToDecorate)
        {
            if (netBase == null)
            {
                throw new ArgumentNullException(nameof(netBase));
            }
            if (createPartExchangeToDecorate == null)
            {
                throw new ArgumentNullException(nameof(createPartExchangeToDecorate));
            }
            m_NetBase = netBase;
            m_CreatePartExchangeToDecorate = createPartExchangeToDecorate;
        }

        protected NetBaseEOM NetBase => m_NetBase;

        protected PartDataCurrent PartData
        {
            get
            {
                return m_PartData;
            }
            // Subclasses can replace the data container, but it can never be set to null.
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }
                m_PartData = value;
            }
        }

        protected IList<TemplateTypeContainerEOM> TemplateTypes => m_TemplateTypes;
        protected IExchangePartEOM PartExchangeToDecorate => m_PartExchangeToDecorate;

        protected virtual bool UpdateData()
        {
            return true;
        }

        /// <summary>
        /// Logs PartDoesNotExist and fails when Create has not produced a decorated part. Because
        /// &amp;&amp; short-circuits, CopyTo is skipped once ret is false, and the template types
        /// are only replayed when a decorated part exists. Replaying happens even if CopyTo reports
        /// failure, and the results of those calls do not affect the return value.
        /// </summary>
        protected virtual bool FlushData()
        {
            bool ret = true;

            if (m_PartExchangeToDecorate == null)
            {
                ErrorFeedbackExtension.LogPartError(NetBase.ErrorFeedback, ErrorKind.PartDoesNotExist);
                ret = false;
            }

            ret = ret && m_PartData.CopyTo(m_PartExchangeToDecorate);

            if (m_TemplateTypes != null && m_PartExchangeToDecorate != null)
            {
                foreach (TemplateTypeContainerEOM templateType in m_TemplateTypes)
                {
                    m_PartExchangeToDecorate.AddTemplateType(templateType.VariableName, templateType.OperandType, templateType.IsAuto);
                }
            }

            return ret;
        }

        protected virtual bool Purge()
        {
            bool ret = true;

            m_PartData = null;
            m_PartExchangeToDecorate = null;

            return ret;
        }

        /// <summary>
        /// Invokes the function supplied by the net; in the net's Create this happens only after
        /// the net's own exchange exists.
        /// </summary>
        protected virtual void Create()
        {
            m_PartExchangeToDecorate = m_CreatePartExchangeToDecorate();
        }

        #region IExchangePartEOM Members

        public IExchangeNetEOM Parent => NetBase;

        /// <summary>
        /// Reads straight from PartData, so it stays null until AddUId is called; NetBaseEOM uses
        /// it when collecting UIds.
        /// </summary>
        public int? UId => m_PartData.UId;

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

        /// <summary>
        /// Cardinalities, operations and typed template types are appended without checking for an
        /// existing entry of the same name, so repeated calls keep duplicates.
        /// </summary>
        public bool AddTemplateCardinality(string variableName, int cardinality)
        {
            m_PartData.TemplateCardinalities.Add(new TemplateCardinalityCurrent()
            {
                Cardinality = cardinality,
                Name = variableName
            });

            return true;
        }

        public bool AddTemplateOperation(string variableName, string operation)
        {
            m_PartData.TemplateOperations.Add(new TemplateOperationCurrent()
            {
                Operation = operation,
                Name = variableName
            });

            return true;
        }

        public bool AddTemplateType(string variableName, ISplSwType ost, bool isAuto)
        {
            m_PartData.TemplateTypes.Add(new TemplateTypeCurrent()
            {
                Type = ost,
                Name = variableName,
                Auto = isAuto
            });

            return true;
        }

        /// <summary>
        /// Equation and view info are replaced on every call, so only the last value is kept.
        /// </summary>
        public bool AddEquation(string equation)
        {
            m_PartData.Equation = new EquationContainerCurrent()
            {
                Equation = equation
            };
            return true;
        }

        public bool AddViewInfo(bool start, int heigth, int width, int xpos, int ypos)
        {
            m_PartData.ViewInfo = new ViewInfoDataCurrent()
            {
                Start = start,
                Heigth = heigth,
                Width = width,
                XPos = xpos,
                YPos = ypos
            };
            return true;
        }

        /// <summary>
        /// Only the pin name is recorded; the connection's other fields keep their defaults.
        /// </summary>
        public bool AddNegationForConnection(string pinName)
        {
            m_PartData.NegatedConnections.Add(new DataContainer.Current.Connection.ConnectionToPartDataCurrent()
            {
                ConnectionName = pinName,
            });

            return true;
        }

        public bool AddInvisibleForConnection(string pinName)
        {
            m_PartData.InvisibleConnections.Add(new DataContainer.Current.Connection.ConnectionToPartDataCurrent()
            {
                ConnectionName = pinName,
            });

            return true;
        }

        /// <summary>
        /// This overload stores the operand type as a string in m_TemplateTypes, creating that list
        /// on first use. The overload taking an ISplSwType writes into PartData.TemplateTypes
        /// instead.
        /// </summary>
        public bool AddTemplateType(string variableName, string operandType, bool isAuto)
        {
            if (m_TemplateTypes == null)
            {
                m_TemplateTypes = new List<TemplateTypeContainerEOM>();
            }

            m_TemplateTypes.Add(new TemplateTypeContainerEOM()
            {
                VariableName = variableName,
                OperandType = operandType,
                IsAuto = isAuto
            });
            return true;
        }

        public bool AddLayer(ElementLayer layer)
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

        #region ISerializePartEOM Members

        bool IUpdateDataEOM.UpdateData()
        {
            bool ret = true;

            ret &= UpdateData();

            return ret;
        }

        bool IFlushDataEOM.FlushData()
        {
            bool ret = true;

            ret &= FlushData();

            return ret;
        }

        bool IPurgeDataEOM.Purge()
        {
            bool ret = true;

            ret &= Purge();

            return ret;
        }

        /// <summary>
        /// Always reports true because Create returns nothing. A null result from the factory
        /// function only shows up later, when FlushData reports PartDoesNotExist.
        /// </summary>
        bool ICreateExchangeToDecorateEOM.Create()
        {
            bool ret = true;

            Create();

            return ret;
        }

        #endregion
    }
}
