using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.UI.PropertyAdapter;

namespace Siemens.Welrator.Safety.OpcUa.Client.UI.PropertyAdapter
{
    /// <summary>
    /// ProviderLevelAdapter
    /// </summary>
    public class ProviderLevelAdapter : ConsumerPropertyAdapterBase
    {
        /// <summary>
        /// The CPU.
        /// </summary>
        protected IFCpu FCpu { get; set; }

        /// <summary>
        /// CommandProcessor.
        /// </summary>
        protected ICommandProcessor CommandProcessor { get; set; }

        /// <summary>
        /// Observer give notice at changes on consumer data properties
        /// </summary>
        private IPropertyObserver Observer { get; set; }

        /// <summary>
        /// The FOpcUaConsumer.
        /// </summary>
        private IFOpcUaConsumer Consumer { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProviderLevelAdapter"/> class.
        /// </summary>
        public ProviderLevelAdapter(IConsumerData consumerData, IFCpu fCpu, ICommandProcessor commandProcessor,
            IPropertyObserver observer, IPropertyValidateValue valueValidator)
        : base(consumerData, "SafetyProviderLevel")
        {
            FCpu = fCpu ?? throw new ArgumentNullException("fCpu");
            CommandProcessor = commandProcessor ?? throw new ArgumentNullException("commandProcessor");
            Observer = observer ?? throw new ArgumentNullException("observer");
            ValueValidator = valueValidator ?? throw new ArgumentNullException("valueValidator");
            ReadOnly = false;
            Consumer = (IFOpcUaConsumer)consumerData;
            Observer.Observe(Consumer, FirePropertyChange);
        }

        /// <summary>
        /// PropertyType von der Property im backendData
        /// </summary>
        public override Type PropertyType => typeof(string);

        /// <summary>
        /// Releases backend data.
        /// </summary>
        public override void OnDisposeManagedResources()
        {
            // Observer is set to null afterward, so a second dispose throws
            // NullReferenceException.
            Observer.EndObserve(FirePropertyChange);
            Observer.Dispose();
            Observer = null;
        }

        /// <summary>
        /// Gets value.
        /// </summary>
        protected override object GetPropertyValue()
        {
            // A level of 0 is treated like a missing consumer and shows DefaultValue instead of
            // "0".
            if(ConsumerData == null || ConsumerData.ProviderLevel == 0)
                return DefaultValue;

            return ConsumerData.ProviderLevel.ToString();
        }

        /// <summary>
        /// Sets value.
        /// </summary>
        /// <param name="value"></param>
        protected override void SetPropertyValue(object value)
        {
            // Only 0 to 255 parses; larger or non-numeric text is ignored quietly. Level limits
            // are left to ProviderLevelValidator.
            if(byte.TryParse(value as string, out var providerLevel))
            {
                ClientCommander.SetProviderLevel(CommandProcessor, FCpu, ConsumerData, providerLevel);
            }
        }
    }
}
