/*
 * Holds an instruction part's ident reference id, EN and ENO display flags, name and instance
 * reference, checks the required ones and copies them into a current-format serializer.
 * CheckConsistency is the step that enforces the id and both pin flags. CopyTo itself tolerates
 * any of them being null by skipping that Add call. The EOM overload writes nothing.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current
{
    internal class InstructionPartDataCurrent
    {
        IExchangeReferenceCurrent m_InstanceReference;
        int? m_InstructionIdentRefId;
        bool? m_IsEnPinDisplayed;
        bool? m_IsEnoPinDisplayed;
        string m_Name;
        public IExchangeReferenceCurrent InstanceReference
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

        public int? InstructionIdentRefId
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

        public bool? IsEnPinDisplayed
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

        public bool? IsEnoPinDisplayed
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
        /// The checks run in the order id, EN, ENO, so when several are missing the message names
        /// the first one. Name and InstanceReference are optional.
        /// </summary>
        public void CheckConsistency()
        {
            if (m_InstructionIdentRefId == null)
            {
                throw new NetException("missing InstructionIdentRefId");
            }
            if (m_IsEnPinDisplayed == null)
            {
                throw new NetException("missing EN");
            }
            if (m_IsEnoPinDisplayed == null)
            {
                throw new NetException("missing ENO");
            }
        }

        /// <summary>
        /// Each nullable value is unwrapped only after a null test, because casting a null int? or
        /// bool? throws InvalidOperationException. For example, with EN true and ENO null,
        /// AddEn(true) is called and AddEno is skipped. Only the id, the two flags and the name are
        /// passed here, and since Add results are not captured, the return is true.
        /// </summary>
        public bool CopyTo(IExchangeInstructionPartCurrent partSerializer)
        {
            bool bOk = true;
            
            if (m_InstructionIdentRefId != null)
            {
                partSerializer.AddInstructionIdentRefId((int)m_InstructionIdentRefId);
            }
            if (m_IsEnPinDisplayed != null)
            {
                partSerializer.AddEn((bool)m_IsEnPinDisplayed);
            }
            if (m_IsEnoPinDisplayed != null)
            {
                partSerializer.AddEno((bool)m_IsEnoPinDisplayed);
            }
             if (m_Name != null)
            {
                partSerializer.AddName(m_Name);
            }
            return bOk;
        }

        /// <summary>
        /// Writes nothing to the serializer and returns true.
        /// </summary>
        public bool CopyTo(IExchangeInstructionPartEOM partSerializer)
        {
            bool bOk = true;
            // Do nothing
            return bOk;
        }

    }
}
