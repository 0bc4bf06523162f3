/*
 * Holds the data of one call part in the current format, checks that its required ident reference
 * id is present and copies values into an exchange serializer. A caller fills the properties, can
 * call CheckConsistency to reject a part that has no id, and then calls one of the CopyTo
 * overloads. The current-format overload writes the id and the display name. The EOM overload
 * writes nothing.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current
{
    internal class CallPartDataCurrent
    {
        int? m_BlockInterfaceInfoIdentRefId;
        IExchangeReferenceCurrent m_CodeBlockReference;
        IExchangeReferenceCurrent m_DataBlockReference;
        string m_DisplayName;

        public int? BlockInterfaceInfoIdentRefId
        {
            get
            {
                return m_BlockInterfaceInfoIdentRefId;
            }
            set
            {
                m_BlockInterfaceInfoIdentRefId = value;
            }
        }

        public IExchangeReferenceCurrent CodeBlockReference
        {
            get
            {
                return m_CodeBlockReference;
            }
            set
            {
                m_CodeBlockReference = value;
            }
        }

        public IExchangeReferenceCurrent DataBlockReference
        {
            get
            {
                return m_DataBlockReference;
            }
            set
            {
                m_DataBlockReference = value;
            }
        }

        public string DisplayName
        {
            get
            {
                return m_DisplayName;
            }
            set
            {
                m_DisplayName = value;
            }
        }

        /// <summary>
        /// Only the ident reference id is required, so the display name and both references may
        /// stay null and still pass.
        /// </summary>
        public void CheckConsistency()
        {
            if (m_BlockInterfaceInfoIdentRefId == null)
            {
                throw new NetException("missing BII-RefId");
            }
        }

        /// <summary>
        /// Each value goes to the serializer only when it is set, so a part with a null id and a
        /// null name makes no call at all. The results of the Add calls are not captured, so bOk
        /// stays true and true is returned.
        /// </summary>
        public bool CopyTo(IExchangeCallPartCurrent partSerializer)
        {
            bool bOk = true;
            if (m_BlockInterfaceInfoIdentRefId != null)
            {
                partSerializer.AddBlockInterfaceInfoIdentRefId((int)m_BlockInterfaceInfoIdentRefId);
            }
            if (m_DisplayName != null)
            {
                partSerializer.AddDisplayName(m_DisplayName);
            }
            return bOk;
        }

        /// <summary>
        /// Leaves the serializer untouched and returns true.
        /// </summary>
        public bool CopyTo(IExchangeCallPartEOM partSerializer)
        {
            bool bOk = true;
            // Do nothing
            return bOk;
        }
    }
}
