/*
 * Holds the values collected for an instruction part and passes them to an instruction-part
 * exchange serializer. CheckConsistency requires the ident ref id and both pin-display flags, and
 * CopyTo writes whichever of these and the optional name are set. The instance reference is only
 * stored and read through its property; CopyTo does not write it.
 */
using System;

using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;


namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14
{
    /**
    * This class holds the full information what is used for an instruction part.
    */
    internal class InstructionPartDataV14
    {
        public InstructionPartDataV14()
        {}

        public IExchangeReferenceV14 InstanceReference
        {
            get { return m_InstanceReference; }
            set { m_InstanceReference = value; }
        }

        public int? InstructionIdentRefId
        {
            get { return m_InstructionIdentRefId; }
            set { m_InstructionIdentRefId = value; }
        }

        /// <summary>
        /// Null means the EN display state was never set. CheckConsistency rejects that, and CopyTo
        /// skips the value.
        /// </summary>
        public Boolean? IsEnPinDisplayed
        {
            get { return m_IsEnPinDisplayed; }
            set { m_IsEnPinDisplayed = value; }
        }

        public Boolean? IsEnoPinDisplayed
        {
            get { return m_IsEnoPinDisplayed; }
            set { m_IsEnoPinDisplayed = value; }
        }

        public String Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        /**
        * Schould the consistency job.
        */
        public void CheckConsistency()
        {
            // Checks run in the order ref id, EN, ENO, so only the first missing value is
            // reported; for example, a part lacking both flags throws "missing EN".
            if (!m_InstructionIdentRefId.HasValue)
            {
                throw new NetException("missing InstructionIdentRefId");
            }
            if (!m_IsEnPinDisplayed.HasValue)
            {
                throw new NetException("missing EN");
            }
            if (!m_IsEnoPinDisplayed.HasValue)
            {
                throw new NetException("missing ENO");
            }
        }

        /**
        * Copy all member attributes to serializer, if not null.
        */
        public bool CopyTo(
            IExchangeInstructionPartV14 partSerializer)
        {
            // Each set value goes through its own Add call. retVal is never changed, so the method
            // returns true whatever the serializer does.
            bool retVal = true;

            if (m_InstructionIdentRefId.HasValue)
            {
                partSerializer.AddInstructionIdentRefId(m_InstructionIdentRefId.Value);
            }
            if (m_IsEnPinDisplayed.HasValue)
            {
                partSerializer.AddEn(m_IsEnPinDisplayed.Value);
            }
            if (m_IsEnoPinDisplayed.HasValue)
            {
                partSerializer.AddEno(m_IsEnoPinDisplayed.Value);
            }
            if (m_Name != null)
            {
                partSerializer.AddName(m_Name);
            }
            return retVal;
        }

        private IExchangeReferenceV14 m_InstanceReference;
        private int? m_InstructionIdentRefId;
        private Boolean? m_IsEnPinDisplayed;
        private Boolean? m_IsEnoPinDisplayed;
        private String m_Name;
    }
}
