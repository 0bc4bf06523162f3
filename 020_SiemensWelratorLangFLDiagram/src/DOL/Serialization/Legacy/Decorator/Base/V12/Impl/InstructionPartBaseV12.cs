/*
 * Decorates one V12 instruction part, buffering its instruction values and an optional instance
 * reference until the data is pushed to the decorated exchange. The Add methods only record values
 * in the local data container or create the reference decorator. FlushData, Create, UpdateData and
 * Purge first handle the inherited part state and then the instance reference, except UpdateData,
 * which runs the other way round. NetBaseV12 reaches the instance reference through
 * InstanceReference when it collects UIds.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Impl
{
    using System;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Interface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;

    /// <see cref="Siemens.Simatic.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12.IExchangeInstructionPartV12"/>
    /// <see cref="Siemens.Simatic.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Interface.IFlushDataV12"/>
    /// <see cref="Siemens.Simatic.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Interface.IUpdateDataV12"/>
    class InstructionPartBaseV12 :
        PartBaseV12,
        IExchangeInstructionPartV12,
        IFlushDataV12,
        IUpdateDataV12
    {
        #region Attribs
        /// <summary>
        /// Stays null until AddInstanceReference is called; each lifecycle method checks it and
        /// skips the reference when it is null.
        /// </summary>
        private ReferenceBaseV12 m_InstanceReference = null;
        /// <summary>
        /// Holds the values from AddInstructionIdentRefId, AddEn, AddEno and AddName until
        /// FlushData copies them out.
        /// </summary>
        private InstructionPartDataV12 m_InstructionData = new InstructionPartDataV12();
        #endregion

        #region Construction
        public InstructionPartBaseV12(
            NetBaseV12 netBase,
            Func<IExchangeInstructionPartV12> createInstructionPartExchangeToDecorate)
            : base(netBase, createInstructionPartExchangeToDecorate)
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Exchange to decorate that might in turn have own decorators
        /// </summary>
        protected IExchangeInstructionPartV12 InstructionExchangeToDecorate
        {
            get
            {
                // The cast holds when the inherited exchange came from the constructor's delegate,
                // which is typed to yield IExchangeInstructionPartV12.
                return (IExchangeInstructionPartV12)PartExchangeToDecorate;
            }
        }/// <summary>
         /// Data container for this level of decoration
         /// </summary>
        protected InstructionPartDataV12 InstructionData
        {
            get { return m_InstructionData; }
            set { m_InstructionData = value; }
        }
        /// <see cref="Siemens.Simatic.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Interface.IReferenceBaseV12.InstanceReference"/>
        public ReferenceBaseV12 InstanceReference
        {
            get { return m_InstanceReference; }
            protected set { m_InstanceReference = value; }
        }
        #endregion

        #region Method Impl
        /// <see cref="Siemens.Simatic.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Impl.NetBaseV12.FlushData"/>
        protected override bool FlushData()
        {
            // The base result is combined with &=, so the base flush always runs; the later &&
            // steps short-circuit. If base.FlushData returns false, CopyTo and the reference flush
            // are skipped and false is returned.
            bool isOk = true;
            isOk &= base.FlushData();
            isOk = isOk && m_InstructionData.CopyTo(InstructionExchangeToDecorate);
            if (m_InstanceReference != null)
            {
                isOk = isOk && ((IFlushDataV12)m_InstanceReference).FlushData();
            }
            return isOk;
        }/// <see cref="Siemens.Simatic.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Impl.NetBaseV12.Create"/>
        /// <see cref="CallPartBaseV12"/>
        protected override void Create()
        {
            // The base part is created first because the instance reference's delegate calls
            // AddInstanceReference on InstructionExchangeToDecorate.
            base.Create();
            if (m_InstanceReference != null)
            {
                ((ICreateExchangeToDecorateV12)m_InstanceReference).Create();
            }
        }/// <see cref="Siemens.Simatic.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Impl.NetBaseV12.UpdateData"/>
        protected override bool UpdateData()
        {
            // This order is reversed from FlushData: the instance reference updates first, and a
            // false result there skips base.UpdateData.
            bool isOk = true;
            if (m_InstanceReference != null)
            {
                isOk = isOk && ((IUpdateDataV12)m_InstanceReference).UpdateData();
            }
            isOk = isOk && base.UpdateData();
            return isOk;
        }
        /// <see cref="Siemens.Simatic.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Impl.PartBaseV12.Purge"/>
        /// <see cref="CallPartBaseV12"/>
        protected override bool Purge()
        {
            bool isOk = true;
            // After Purge, the Add methods and FlushData dereference this null container, so the
            // object must not be used again.
            m_InstructionData = null;
            if (m_InstanceReference != null)
            {
                isOk = isOk && ((IPurgeDataV12)m_InstanceReference).Purge();
                m_InstanceReference = null;
            }
            // The &= means the base purge still runs when the reference purge returned false.
            isOk &= base.Purge();
            return isOk;
        }
        #endregion

        #region IExchangeInstructionPart Implementation
        /// <see cref="Siemens.Simatic.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12.IExchangeInstructionPartV12.AddInstanceReference"/>
        public IExchangeReferenceV12 AddInstanceReference()
        {
            // A second call replaces the earlier reference, so only one is kept. The lambda defers
            // the call on the decorated exchange until Create. This reference is not in the net's
            // References list; NetBaseV12 collects it through InstanceReference.
            m_InstanceReference = NetBase.Factory.GetNewReferenceBase(NetBase, () => { return InstructionExchangeToDecorate.AddInstanceReference(); });
            return m_InstanceReference;
        }
        /// <see cref="Siemens.Simatic.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12.IExchangeInstructionPartV12.AddInstructionIdentRefId"/>
        public bool AddInstructionIdentRefId(int refId)
        {
            // These setters always succeed; the values reach the decorated exchange only when
            // FlushData runs CopyTo.
            m_InstructionData.InstructionIdentRefId = refId;
            return true;
        }/// <see cref="Siemens.Simatic.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12.IExchangeInstructionPartV12.AddEn"/>
        public bool AddEn(bool isEnPinDisplayed)
        {
            m_InstructionData.IsEnPinDisplayed = isEnPinDisplayed;
            return true;
        }
        /// <see cref="Siemens.Simatic.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12.IExchangeInstructionPartV12.AddEno"/>
        public bool AddEno(bool isEnoPinDisplayed)
        {
            m_InstructionData.IsEnoPinDisplayed = isEnoPinDisplayed;
            return true;
        }/// <see cref="Siemens.Simatic.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12.IExchangeInstructionPartV12.AddName"/>
        public bool AddName(string displayString)
        {
            m_InstructionData.Name = displayString;
            return true;
        }
        #endregion
    }
}
