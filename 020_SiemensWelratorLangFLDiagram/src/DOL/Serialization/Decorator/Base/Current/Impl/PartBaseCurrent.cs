/*
 * Buffers the properties of one diagram part in a PartDataCurrent until they are written to a
 * decorated exchange part. These include the UId, gate, view placement, equation, template
 * settings and per-pin negation or visibility. The decorated part is produced only when Create
 * invokes the delegate given at construction. FlushData then copies the buffered data into it, or
 * logs a PartDoesNotExist error through the owning net's error feedback if Create has not run.
 * Purge drops both the buffer and the decorated part, and the explicit interface members forward
 * to protected virtuals that subclasses can override.
 */
using System;
using System.Diagnostics.Contracts;
using JetBrains.Annotations;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.TemplateVariable;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl
{
    /// <summary>
    /// A part without a UId or a gate is shown with 0 or an empty string.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("UId={PartData.UId ?? 0}, Gate={PartData.Gate ?? \"\"}, {GetType().FullName}")]
    internal class PartBaseCurrent : IExchangePartCurrent, IFlushDataCurrent, IUpdateDataCurrent, IIntegerUIdElementCurrent, IPurgeDataCurrent, ICreateExchangeToDecorateCurrent
    {
        /// <summary>
        /// The owning net, used here to reach its shared error feedback.
        /// </summary>
        [NotNull] private readonly NetBaseCurrent m_NetBase;
        [NotNull] private PartDataCurrent m_PartData = new PartDataCurrent();
        /// <summary>
        /// Null until Create runs and again after Purge; FlushData checks for this.
        /// </summary>
        [CanBeNull] private IExchangePartCurrent m_PartExchangeToDecorate;
        [NotNull] private readonly Func<IExchangePartCurrent> m_CreatePartExchangeToDecorate;

        public PartBaseCurrent([NotNull] NetBaseCurrent netBase, [NotNull] Func<IExchangePartCurrent> createPartExchangeToDecorate)
        {
            if (netBase == null)
                throw new ArgumentNullException(nameof(netBase));
            if (createPartExchangeToDecorate == null)
                throw new ArgumentNullException(nameof(createPartExchangeToDecorate));
            Contract.EndContractBlock();

            m_NetBase = netBase;
            m_CreatePartExchangeToDecorate = createPartExchangeToDecorate;
        }

        [NotNull] protected NetBaseCurrent NetBase => m_NetBase;

        [NotNull]
        [ContractVerification(false)]
        protected PartDataCurrent PartData
        {
            get { return m_PartData; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException(nameof(value));

                m_PartData = value;
            }
        }

        /// <summary>
        /// Despite the NotNull annotation, this returns null before Create and after Purge, and
        /// contract verification is switched off for it.
        /// </summary>
        [NotNull]
        [ContractVerification(false)]
        protected IExchangePartCurrent PartExchangeToDecorate
        {
            get
            {
                return m_PartExchangeToDecorate;
            }
        }

        protected virtual bool UpdateData()
        {
            bool success = true;

            return success;
        }

        /// <summary>
        /// Because of the &amp;&amp;, CopyTo is not called when the decorated part is missing, so
        /// no null target is passed. The missing part is reported once through the error feedback,
        /// and the method returns false.
        /// </summary>
        protected virtual bool FlushData()
        {
            bool success = true;

            if (m_PartExchangeToDecorate == null)
            {
                ErrorFeedbackExtension.LogPartError(NetBase.ErrorFeedback, ErrorKind.PartDoesNotExist, null);
                success = false;
            }

            success = success && m_PartData.CopyTo(m_PartExchangeToDecorate);

            return success;
        }

        /// <summary>
        /// After this, UId and every Add method dereference the null m_PartData, so none of them
        /// may be used on a purged part.
        /// </summary>
        protected virtual bool Purge()
        {
            bool success = true;

            m_PartData = null;
            m_PartExchangeToDecorate = null;

            return success;
        }

        [ContractVerification(false)]
        protected virtual void Create()
        {
            // When the delegate is the one built in NetBaseCurrent, it calls AddPart on the net's
            // decorated exchange, so the net's Create must have assigned that exchange first.
            m_PartExchangeToDecorate = m_CreatePartExchangeToDecorate.Invoke();
        }

        /// <summary>
        /// Read by NetBaseCurrent when it collects UIds; null until AddUId is called.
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
        /// The three template methods append one entry per call, so repeated calls for the same
        /// variable name leave several entries.
        /// </summary>
        public bool AddTemplateCardinality(string variableName, int cardinality)
        {
            m_PartData.TemplateCardinalities.Add(new TemplateCardinalityCurrent
                                                 {
                                                     Cardinality = cardinality,
                                                     Name = variableName
                                                 });

            return true;
        }

        public bool AddTemplateOperation(string variableName, string operation)
        {
            m_PartData.TemplateOperations.Add(new TemplateOperationCurrent
                                              {
                                                  Operation = operation,
                                                  Name = variableName
                                              });

            return true;
        }

        public bool AddTemplateType(string variableName, ISplSwType ost, bool isAuto)
        {
            m_PartData.TemplateTypes.Add(new TemplateTypeCurrent
                                         {
                                             Type = ost,
                                             Name = variableName,
                                             Auto = isAuto
                                         });

            return true;
        }

        /// <summary>
        /// Each call replaces the previous equation, and AddViewInfo likewise replaces the previous
        /// view info.
        /// </summary>
        public bool AddEquation(bool valid, string equation)
        {
            m_PartData.Equation = new EquationContainerCurrent
                                  {
                                      Equation = equation,
                                      Valid = valid
                                  };

            return true;
        }

        public bool AddViewInfo(bool start, int heigth, int width, int xpos, int ypos)
        {
            m_PartData.ViewInfo = new ViewInfoDataCurrent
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
        /// Only the pin name is recorded in the connection object. The negated and invisible lists
        /// both accept repeated pin names.
        /// </summary>
        public bool AddNegationForConnection(string pinName)
        {
            m_PartData.NegatedConnections.Add(new ConnectionToPartDataCurrent
                                              {
                                                  ConnectionName = pinName
                                              });
            return true;
        }

        public bool AddInvisibleForConnection(string pinName)
        {
            m_PartData.InvisibleConnections.Add(new ConnectionToPartDataCurrent
                                                {
                                                    ConnectionName = pinName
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

        bool IUpdateDataCurrent.UpdateData()
        {
            bool success = true;

            return success &= UpdateData();
        }

        bool IFlushDataCurrent.FlushData()
        {
            bool success = true;

            return success &= FlushData();
        }

        bool IPurgeDataCurrent.Purge()
        {
            bool success = true;

            return success &= Purge();
        }

        /// <summary>
        /// Always reports success, because the protected Create returns nothing and no failure is
        /// detected.
        /// </summary>
        bool ICreateExchangeToDecorateCurrent.Create()
        {
            bool success = true;
            Create();

            return success;
        }
    }
}
