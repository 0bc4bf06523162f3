/*
 * Decorates an instruction part of a network. The Add methods store the instruction's ident
 * reference id, EN/ENO pin display flags and name in an InstructionPartDataV14 container. An
 * optional instance reference is created through the owning net's factory. FlushData copies the
 * stored data to the decorated exchange object and then flushes the instance reference. Create,
 * UpdateData and Purge each extend the base part's behaviour by forwarding to that instance
 * reference.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.V14.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.V14.Impl
{
    internal class InstructionPartBaseV14 : PartBaseV14, IExchangeInstructionPartV14
    {
        /// <summary>
        /// Null until AddInstanceReference runs; each lifecycle override skips it while it is null,
        /// and Purge sets it back to null.
        /// </summary>
        private ReferenceBaseV14 m_InstanceReference;
        private InstructionPartDataV14 m_InstructionData = new InstructionPartDataV14();

        public InstructionPartBaseV14(NetBaseV14 netBase, Func<IExchangePartV14> createPartExchangeToDecorate) :
            base(netBase, createPartExchangeToDecorate)
        {
        }

        /// <summary>
        /// The cast works only if the creation delegate passed to the constructor returns an
        /// IExchangeInstructionPartV14; any other exchange object makes it throw
        /// InvalidCastException.
        /// </summary>
        protected IExchangeInstructionPartV14 InstructionExchangeToDecorate => (IExchangeInstructionPartV14)PartExchangeToDecorate;
        protected InstructionPartDataV14 InstructionData { get => m_InstructionData; set => m_InstructionData = value; }
        public ReferenceBaseV14 InstanceReference { get => m_InstanceReference; protected set => m_InstanceReference = value; }

        protected override bool FlushData()
        {
            bool isOk = true;
            isOk &= base.FlushData();
            // The && short-circuits, so if the base flush failed, the instruction data is not
            // copied and the instance reference is not flushed.
            isOk = isOk && m_InstructionData.CopyTo(InstructionExchangeToDecorate);
            if (m_InstanceReference != null)
            {
                isOk = isOk && ((IFlushDataV14)m_InstanceReference).FlushData();
            }
            return isOk;
        }

        protected override void Create()
        {
            base.Create();
            if (m_InstanceReference != null)
            {
                ((ICreateExchangeToDecorateV14)m_InstanceReference).Create();
            }
        }

        protected override bool UpdateData()
        {
            bool isOk = true;
            if (m_InstanceReference != null)
            {
                // The instance reference is updated before the base part, and because of the
                // short-circuit a failure here skips base.UpdateData.
                isOk = isOk && ((IUpdateDataV14)m_InstanceReference).UpdateData();
            }
            isOk = isOk && base.UpdateData();
            return isOk;
        }

        protected override bool Purge()
        {
            bool isOk = true;
            m_InstructionData = null;
            if (m_InstanceReference != null)
            {
                isOk = isOk && ((IPurgeDataV14)m_InstanceReference).Purge();
                m_InstanceReference = null;
            }
            // Uses &= rather than && so the base part is still purged when the instance reference
            // purge returned false.
            isOk &= base.Purge();
            return isOk;
        }

        #region exchange interface
        public IExchangeReferenceV14 AddInstanceReference()
        {
            // A second call replaces the earlier instance reference, so only one is kept. The
            // lambda reads InstructionExchangeToDecorate when it is invoked rather than now.
            m_InstanceReference = NetBase.Factory.GetNewReferenceBase(NetBase, () => InstructionExchangeToDecorate.AddInstanceReference());
            return m_InstanceReference;
        }

        public bool AddInstructionIdentRefId(int refId)
        {
            m_InstructionData.InstructionIdentRefId = refId;
            return true;
        }

        public bool AddEn(bool isEnPinDisplayed)
        {
            m_InstructionData.IsEnPinDisplayed = isEnPinDisplayed;
            return true;
        }

        public bool AddEno(bool isEnoPinDisplayed)
        {
            m_InstructionData.IsEnoPinDisplayed = isEnoPinDisplayed;
            return true;
        }

        public bool AddName(string displayString)
        {
            m_InstructionData.Name = displayString;
            return true;
        }
        #endregion
    }
}
