/*
 * Stores the values of one instruction part read in the V12 legacy format and passes them to an
 * instruction part serializer. Properties only read or write their backing fields, and the
 * nullable ones hold null until they are set. CheckConsistency demands the instruction ident ref
 * id and both the EN and ENO display flags, throwing a NetException for the first one missing.
 * CopyTo forwards only the values that are present, so the check has to come first when missing
 * values must be reported.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12
{
    internal class InstructionPartDataV12
    {
        public InstructionPartDataV12()
        {
        }

        public Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12.IExchangeReferenceV12 InstanceReference
        {
            get
            {
                return m_InstanceReference;
            }
            set
            {
                m_InstanceReference = value;
            }
        }

        public Nullable<int> InstructionIdentRefId
        {
            get
            {
                return m_InstructionIdentRefId;
            }
            set
            {
                m_InstructionIdentRefId = value;
            }
        }

        /// <summary>
        /// Null means the EN flag was never set, which CheckConsistency rejects; false is a present
        /// value and is still copied.
        /// </summary>
        public Nullable<bool> IsEnPinDisplayed
        {
            get
            {
                return m_IsEnPinDisplayed;
            }
            set
            {
                m_IsEnPinDisplayed = value;
            }
        }

        public Nullable<bool> IsEnoPinDisplayed
        {
            get
            {
                return m_IsEnoPinDisplayed;
            }
            set
            {
                m_IsEnoPinDisplayed = value;
            }
        }

        public string Name
        {
            get
            {
                return m_Name;
            }
            set
            {
                m_Name = value;
            }
        }

        /// <summary>
        /// Checks in the order ident ref id, EN, ENO; with EN and ENO both unset the exception says
        /// "missing EN". The name and the instance reference are optional here.
        /// </summary>
        public void CheckConsistency()
        {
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

        /// <summary>
        /// Forwards ident ref id, EN, ENO and name in that order, each only if set; a false flag is
        /// still sent because HasValue, not the flag itself, decides. Always returns true.
        /// </summary>
        public bool CopyTo(IExchangeInstructionPartV12 partSerializer)
        {
            bool result = true;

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

            return result;
        }

        private IExchangeReferenceV12 m_InstanceReference;
        private Nullable<int> m_InstructionIdentRefId;
        private Nullable<bool> m_IsEnPinDisplayed;
        private Nullable<bool> m_IsEnoPinDisplayed;
        private string m_Name;
    }
}
