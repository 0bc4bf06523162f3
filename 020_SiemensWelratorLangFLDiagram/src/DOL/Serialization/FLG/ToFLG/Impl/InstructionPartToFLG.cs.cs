/*
 * Buffers the instruction-specific settings of an instruction part and writes them into the FLG
 * instruction part during the flush, leaving the common part data to PartToFLG. Values are kept as
 * nullable fields, so only the settings that were actually given are written. The instance
 * reference is created at once on the FLG side, but its own data is written only when this part is
 * flushed.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.Serialization.FLG.Exchange;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLG.ToFLG.Impl
{
    internal class InstructionPartToFLG : PartToFLG, IExchangeInstructionPartCurrent
    {
        /// <summary>
        /// Unset values stay null and are left out during the flush.
        /// </summary>
        InstructionPartDataCurrent m_InstructionData = new InstructionPartDataCurrent();

        public InstructionPartToFLG(NetToFLG netToFLG, IExchangeInstructionPartForFLG exchangeInstructionPart)
            : base(netToFLG, exchangeInstructionPart)
        {
        }

        IExchangeInstructionPartForFLG ExchangeInstructionPart
        {
            get
            {
                // Valid because the constructor only accepts an IExchangeInstructionPartForFLG and
                // passes it to the base class.
                return (IExchangeInstructionPartForFLG)this.ExchangePart;
            }
        }

        ReferenceToFLG InstanceReference
        {
            get
            {
                // The cast holds because the setter is only called with ReferenceToFLG objects
                // created by the factory.
                return (ReferenceToFLG)m_InstructionData.InstanceReference;
            }
            set
            {
                m_InstructionData.InstanceReference = value;
            }
        }

        #region IExchangeInstructionPartCurrent Members

        public IExchangeReferenceCurrent AddInstanceReference()
        {
            // A second call replaces the stored reference, so only the latest one is flushed by
            // this part.
            InstanceReference = this.NetToFLG.Factory.GetNewReferenceToFLG(this.NetToFLG, ExchangeInstructionPart.AddInstanceReference());
            return InstanceReference;
        }

        public bool AddInstructionIdentRefId(int refId)
        {
            m_InstructionData.InstructionIdentRefId = refId;
            return true;
        }

        /// <summary>
        /// Stored as a nullable bool, so an explicit false is still written during the flush and
        /// only a missing call leaves the EN setting out.
        /// </summary>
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

        #endregion IExchangeInstructionPartCurrent Members

        /// <summary>
        /// Order is: instruction id, EN, ENO, instance reference, then the common part data; only
        /// the reference and base results go into retVal, and both are run even when one fails.
        /// </summary>
        public override bool UpdateAndFlushData()
        {
            bool retVal = true;

            if (m_InstructionData.InstructionIdentRefId.HasValue)
            {
                ExchangeInstructionPart.AddInstructionIdentRefId(m_InstructionData.InstructionIdentRefId.Value);
            }
            if (m_InstructionData.IsEnPinDisplayed.HasValue)
            {
                ExchangeInstructionPart.AddEn(m_InstructionData.IsEnPinDisplayed.Value);
            }
            if (m_InstructionData.IsEnoPinDisplayed.HasValue)
            {
                ExchangeInstructionPart.AddEno(m_InstructionData.IsEnoPinDisplayed.Value);
            }
            if (null != InstanceReference)
            {
                retVal &= InstanceReference.UpdateAndFlushData();
            }
            retVal &= base.UpdateAndFlushData();
            return retVal;
        }
    } // class
}
