/*
 * Stores the values of one call part while it is read in the V12 legacy format and later hands
 * them to a call part serializer. Each property only reads or writes its backing field, so values
 * may be set in any order. CheckConsistency rejects a missing call type or block interface info
 * ident ref id with a NetException. CopyTo leaves out whatever is unset without complaint, so
 * callers that need the required values enforced must call CheckConsistency before CopyTo.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.RepairCallBoxUsage;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12
{
    internal class CallPartDataV12
    {
        public CallPartDataV12()
        {
        }

        /// <summary>
        /// Null means no call type was set; CheckConsistency treats that as an error, while CopyTo
        /// just skips it.
        /// </summary>
        public Nullable<CallBoxUsage> CallBoxUsage
        {
            get
            {
                return m_CallBoxUsage;
            }
            set
            {
                m_CallBoxUsage = value;
            }
        }

        public Nullable<int> BlockInterfaceInfoIdentRefId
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

        public IExchangeReferenceV12 CodeBlockReference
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

        public IExchangeReferenceV12 DataBlockReference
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
        /// The call type is checked first, so when both required values are missing the message is
        /// "missing CallType"; the display name and both block references are not checked here.
        /// </summary>
        public void CheckConsistency()
        {
            if (!m_CallBoxUsage.HasValue)
            {
                throw new NetException("missing CallType");
            }
            if (!m_BlockInterfaceInfoIdentRefId.HasValue)
            {
                throw new NetException("missing BII-RefId");
            }
        }

        /// <summary>
        /// Sends the call type, then the block interface info ident ref id, then the display name,
        /// each only when present, and returns true on every path because result is never changed.
        /// </summary>
        public bool CopyTo(IExchangeCallPartV12 partSerializer)
        {
            bool result = true;

            if (m_CallBoxUsage.HasValue)
            {
                partSerializer.AddCallType(m_CallBoxUsage.Value);
            }
            if (m_BlockInterfaceInfoIdentRefId.HasValue)
            {
                partSerializer.AddBlockInterfaceInfoIdentRefId(m_BlockInterfaceInfoIdentRefId.Value);
            }
            // Only null is skipped; an empty display name is still passed on.
            if (m_DisplayName != null)
            {
                partSerializer.AddDisplayName(m_DisplayName);
            }

            return result;
        }

        private Nullable<CallBoxUsage> m_CallBoxUsage;
        private Nullable<int> m_BlockInterfaceInfoIdentRefId;
        private IExchangeReferenceV12 m_CodeBlockReference;
        private IExchangeReferenceV12 m_DataBlockReference;
        private string m_DisplayName;
    }
}
