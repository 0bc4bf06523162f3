/*
 * Supplies the named values for an OPC UA consumer request block: the configured base ID as a long
 * array, the provider ID and the configured consumer ID.
 */
#region Usings

using Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages;
using Siemens.Welrator.Safety.Interface.Extensions;

#endregion

namespace Siemens.Welrator.Safety.OpcUa.Client.Compile
{
    internal class ConsumerRequestValueSelector : ValueSelectorBase
    {
        private IFOpcUaConsumer m_Consumer;        

        public ConsumerRequestValueSelector()
        { }

        public void SetBase(object baseObject)
        {
            // SetBase must be called before any registered delegate runs. The cast throws if the
            // object is not an IFOpcUaConsumer.
            m_Consumer = (IFOpcUaConsumer)baseObject;
        }

        protected override void Init()
        {
            // Each lambda reads m_Consumer only when it is evaluated, so it uses whatever consumer
            // was last set.
            Add("ConsumerRequest_SafetyBaseIDConfigured", () => m_Consumer.BaseId.ToLongArray());
            Add("ConsumerRequest_SafetyProviderID", () => m_Consumer.ProviderId);
            Add("ConsumerRequest_SafetyConsumerID", () => m_Consumer.ConsumerIdConfigured);
        }
    }
}
