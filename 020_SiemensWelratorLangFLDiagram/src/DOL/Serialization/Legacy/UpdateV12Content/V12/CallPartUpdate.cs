/*
 * Buffers the call-part data sent to a V12 writer and passes it on only when UpdateAndFlushData
 * runs. The Add methods store call type, interface ref id, display name and negated or invisible
 * pin names. Callee and instance references are wrapped in ReferenceUpdate objects that buffer and
 * flush on their own. The flush runs the V12 content update, checks both data sets, flushes the
 * references, then copies base part data and call data to the wrapped writer.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.RepairCallBoxUsage;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.UpdateV12Content.V12.Dependency;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.UpdateV12Content.V12
{
    /// <summary>
    /// Wraps the writer for a call part: buffers call data and base part data, updates them and then
    /// writes both to the wrapped writer in one flush.
    /// </summary>
    internal class CallPartUpdate : PartUpdate, IExchangeCallPartV12, IUpdateAndFlushData
    {
        /// <summary>
        /// The wrapped writer. Reference requests are forwarded to it at once; all other data
        /// reaches it only at flush.
        /// </summary>
        private IExchangeCallPartV12 m_CallPartSerializerToDecorate;
        private CallPartDataV12 m_CallPartData = new CallPartDataV12();

        public CallPartUpdate(IExchangeCallPartV12 callPartSerializerToDecorate, IDependency writerDependency)
            : base(callPartSerializerToDecorate, writerDependency)
        {
            m_CallPartSerializerToDecorate = callPartSerializerToDecorate;
        }

        public bool AddCallType(CallBoxUsage callBoxUsage)
        {
            m_CallPartData.CallBoxUsage = callBoxUsage;
            return true;
        }

        public bool AddBlockInterfaceInfoIdentRefId(int refId)
        {
            m_CallPartData.BlockInterfaceInfoIdentRefId = refId;
            return true;
        }

        public IExchangeReferenceV12 AddCalleeReference()
        {
            // The reference is created on the wrapped writer now but returned wrapped, and the
            // wrapper is kept so the flush can flush it. A second call replaces the stored
            // wrapper.
            return m_CallPartData.CodeBlockReference = new ReferenceUpdate(m_CallPartSerializerToDecorate.AddCalleeReference(), Dependency);
        }

        public IExchangeReferenceV12 AddInstanceReference()
        {
            return m_CallPartData.DataBlockReference = new ReferenceUpdate(m_CallPartSerializerToDecorate.AddInstanceReference(), Dependency);
        }

        public bool AddNegationForParameterConnection(string pinName)
        {
            // Negated pins go into the base part data, not the call data, so PartData.CopyTo
            // writes them. Duplicate pin names are not filtered.
            PartData.NegatedConnections.Add(new ConnectionToCallPartParameterDataV12 { ConnectionName = pinName });
            return true;
        }

        public bool AddInvisibleForParameterConnection(string pinName)
        {
            PartData.InvisibleConnections.Add(new ConnectionToCallPartParameterDataV12 { ConnectionName = pinName });
            return true;
        }

        public bool AddDisplayName(string displayString)
        {
            m_CallPartData.DisplayName = displayString;
            return true;
        }

        bool IUpdateAndFlushData.UpdateAndFlushData()
        {
            bool ret = true;
            // ret is ANDed at each step, so any false result is returned, yet the later steps
            // still run.
            ret &= UpdateV12Content();
            PartData.CheckConsistency(false);
            m_CallPartData.CheckConsistency();
            // References are flushed only if AddCalleeReference or AddInstanceReference was
            // called.
            if (m_CallPartData.CodeBlockReference != null)
            {
                ret &= ((IUpdateAndFlushData)m_CallPartData.CodeBlockReference).UpdateAndFlushData();
            }
            if (m_CallPartData.DataBlockReference != null)
            {
                ret &= ((IUpdateAndFlushData)m_CallPartData.DataBlockReference).UpdateAndFlushData();
            }
            // Base part data is copied to the writer before the call data.
            ret &= PartData.CopyTo(m_CallPartSerializerToDecorate);
            ret &= m_CallPartData.CopyTo(m_CallPartSerializerToDecorate);
            return ret;
        }
    }
}
