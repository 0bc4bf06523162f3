using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.UI.PropertyAdapter;

namespace Siemens.Welrator.Safety.OpcUa.Client.UI.PropertyAdapter
{
    /// <summary>
    /// ProviderIdConfiguredAdapter
    /// </summary>
    public class ProviderIdConfiguredAdapter : ConsumerPropertyAdapterBase
    {
        /// <summary>
        /// m_fCpu
        /// </summary>
        private IFCpu m_FCpu;

        /// <summary>
        /// m_Consumer
        /// </summary>
        private IFOpcUaConsumer m_Consumer;

        /// <summary>
        /// m_CommandProcessor
        /// </summary>
        private ICommandProcessor m_CommandProcessor;

        /// <summary>
        /// Observer give notice at changes on projectData properties
        /// </summary>
        private IPropertyObserver m_Observer;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProviderIdConfiguredAdapter"/> class.
        /// </summary>
        public ProviderIdConfiguredAdapter(IConsumerData consumerData, IFCpu fCpu, ICommandProcessor commandProcessor,
            IPropertyObserver observer, IPropertyValidateValue valueValidator)
        : base(consumerData, "SafetyProviderIDConfigured")
        {
            // Editable by default; the rows are written back via commands.
            ReadOnly = false;

            // The hard cast assumes the consumer data also implements IFOpcUaConsumer.
            m_Consumer = (IFOpcUaConsumer)consumerData;
            m_FCpu = fCpu;
            m_CommandProcessor = commandProcessor;
            m_Observer = observer ?? throw new ArgumentNullException("observer");
            // The adapter subscribes immediately; a null observer was already rejected.
            m_Observer.Observe(m_Consumer, FirePropertyChange);

            // A null validator is accepted here, unlike in ProviderLevelAdapter.
            ValueValidator = valueValidator;
        }

        /// <summary>
        /// PropertyType von der Property im backendData
        /// </summary>
        public override Type PropertyType => typeof(string);

        /// <summary>
        /// get value from consumer
        /// </summary>
        protected override object GetPropertyValue()
        {
            // Shown as decimal text, with DefaultValue when the consumer is null.
            return ((IConsumerData)m_Consumer)?.ProviderId.ToString() ?? DefaultValue;
        }

        /// <summary>
        /// Sets value for PropertyAdapterBase.
        /// </summary>
        /// <param name="value"></param>
        protected override void SetPropertyValue(object value)
        {
            string stringValue = value as string;

            if(stringValue != null)
            {
                UInt32 coreValue;
                // Unparsable or negative text is dropped quietly; no command is issued.
                if(UInt32.TryParse(stringValue, out coreValue))
                {
                    ClientCommander.SetProviderId(m_CommandProcessor, m_FCpu, ConsumerData, coreValue);
                }
            }
        }

        /// <summary>
        /// Releases backend data.
        /// </summary>
        public override void OnDisposeManagedResources()
        {
            // Null-conditional calls make a repeated dispose harmless, unlike in the sibling
            // adapters.
            m_Observer?.EndObserve(FirePropertyChange);
            m_Observer?.Dispose();
            m_Observer = null;
        }
    }
}
