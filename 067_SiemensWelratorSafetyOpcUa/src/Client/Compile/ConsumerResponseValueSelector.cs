/*
 * Supplies the named values for an OPC UA consumer response block. These are the consumer's
 * timeout, error interval, provider level, acknowledgement flag and structure signature, an
 * initial CRC, and a cycle time taken from the runtime group. SetBase stores the consumer and
 * runtime group and creates the CRC helper. It must run before the delegates registered in Init
 * are evaluated, because each delegate reads these fields when it is called.
 */
#region Usings

using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages;
using Siemens.Welrator.Safety.Interface.FOM;

#endregion

namespace Siemens.Welrator.Safety.OpcUa.Client.Compile
{
    internal class ConsumerResponseValueSelector : ValueSelectorBase
    {
        private IFOpcUaConsumer m_Consumer;
        IFRuntimegroup m_Rtg;
        ConsumerCrcIntializer m_ConsumerCrcIntializer;

        public ConsumerResponseValueSelector()
        { }

        public void SetBase(object baseObject, IFRuntimegroup rtg)
        {
            m_Consumer = (IFOpcUaConsumer)baseObject;
            m_Rtg = rtg;
            // The CRC helper is bound to the consumer given here, so a later SetBase call replaces
            // it.
            m_ConsumerCrcIntializer = new ConsumerCrcIntializer(m_Consumer);
        }

        protected override void Init()
        {
            Add("ConsumerResponse_WatchdogTimeOut", () => m_Consumer.ConsumerTimeoutMillis);
            Add("ConsumerResponse_ErrorIntervalLimit", () => m_Consumer.ErrorIntervalLimitMillis);
            Add("ConsumerResponse_SafetyProviderLevel", () => m_Consumer.ProviderLevelId);
            // The boolean flag is emitted as the integer 1 or 0.
            Add("ConsumerResponse_SafetyOperatorAckNecessary", () => m_Consumer.OperatorAckNecessary ? 1 : 0);
            Add("ConsumerResponse_SafetyStructureSignature", () => m_Consumer.StructureSignature);
            Add("ConsumerResponse_InitCrc", () => m_ConsumerCrcIntializer.Calculate());
            Add("ConsumerResponse_DesignatedCycleTime", () => GetDesignatedCycleTime());
        }

        private int GetDesignatedCycleTime()
        {
            // Returns 0 when there is no runtime group or it has no safety main caller. Otherwise
            // the organisation block's CycleTime is divided by 1000 with integer division, so
            // 100500 gives 100.
            if (this.m_Rtg != null && this.m_Rtg.MainBlocks.HasSafetyMainCaller)
            {
                return ((IFOrganisationBlock)this.m_Rtg.MainBlocks.SafetyMainCaller).CycleTime / 1000;
            }

            return 0;
        }
    }
}
