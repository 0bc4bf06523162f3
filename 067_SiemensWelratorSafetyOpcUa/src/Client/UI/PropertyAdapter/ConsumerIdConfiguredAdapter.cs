using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.UI.PropertyAdapter;

namespace Siemens.Welrator.Safety.OpcUa.Client.UI.PropertyAdapter
{
    /// <summary>
    /// ConsumerIdConfiguredAdapter
    /// </summary>
    public class ConsumerIdConfiguredAdapter : ConsumerAdapterBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConsumerIdConfiguredAdapter"/> class.
        /// </summary>
        /// <param name="consumerData">The consumer data.</param>
        /// <param name="fCpu">The f cpu.</param>
        /// <param name="commandProcessor">The command processor.</param>
        /// <param name="observer">The observer.</param>
        /// <param name="valueValidator">The value validator.</param>
        public ConsumerIdConfiguredAdapter(IConsumerData consumerData, IFCpu fCpu, ICommandProcessor commandProcessor, IPropertyObserver observer, IPropertyValidateValue valueValidator)
            : base(consumerData, fCpu, commandProcessor, observer, valueValidator, "SafetyConsumerIDConfigured")
        { }

        /// <summary>
        /// Gets value for PropertyAdapterBase.
        /// </summary>
        protected override object GetPropertyValue()
        {
            // The ID is shown as decimal text; when the consumer is null the base DefaultValue is
            // shown instead.
            return ((IConsumerData)Consumer)?.ConsumerIdConfigured.ToString() ?? DefaultValue;
        }

        /// <summary>
        /// Sets value for PropertyAdapterBase.
        /// </summary>
        /// <param name="value"></param>
        protected override void SetPropertyValue(object value)
        {
            // Text that is null, not a string, or not a UInt32 is dropped quietly, with no command
            // and no error; the validator is expected to reject it first.
            string stringValue = value as string;

            if(stringValue != null)
            {
                UInt32 coreValue;
                if(UInt32.TryParse(stringValue, out coreValue))
                {
                    // The write goes through the command processor so that the change can be
                    // undone.
                    ClientCommander.SetConsumerIdConfigured(CommandProcessor, FCpu, ConsumerData, coreValue);
                }
            }
        }
    }
}
