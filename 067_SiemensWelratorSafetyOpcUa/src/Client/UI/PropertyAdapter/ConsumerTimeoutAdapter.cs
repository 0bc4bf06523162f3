using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.UI.PropertyAdapter;

namespace Siemens.Welrator.Safety.OpcUa.Client.UI.PropertyAdapter
{
    /// <summary>
    /// ConsumerTimeoutAdapter
    /// </summary>
    public class ConsumerTimeoutAdapter : ConsumerAdapterBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConsumerTimeoutAdapter"/> class.
        /// </summary>
        /// <param name="consumerData">The consumer data.</param>
        /// <param name="fCpu">The f cpu.</param>
        /// <param name="commandProcessor">The command processor.</param>
        /// <param name="observer">The observer.</param>
        /// <param name="valueValidator">The value validator.</param>
        public ConsumerTimeoutAdapter(IConsumerData consumerData, IFCpu fCpu, ICommandProcessor commandProcessor, IPropertyObserver observer, IPropertyValidateValue valueValidator)
            : base(consumerData, fCpu, commandProcessor, observer, valueValidator, "SafetyConsumerTimeout")
        { }

        /// <summary>
        /// Gets value for PropertyAdapterBase.
        /// </summary>
        protected override object GetPropertyValue()
        {
            // The timeout is shown as decimal text; when the consumer is null the base
            // DefaultValue is shown.
            return ((IConsumerData)Consumer)?.ConsumerTimeout.ToString() ?? DefaultValue;
        }

        /// <summary>
        /// Sets value for PropertyAdapterBase.
        /// </summary>
        /// <param name="value"></param>
        protected override void SetPropertyValue(object value)
        {
            // Text that is not a UInt32, such as "-1" or "abc", is ignored quietly; range and step
            // rules are enforced only by ConsumerTimeoutValidator.
            string stringValue = value as string;

            if(stringValue != null)
            {
                UInt32 coreValue;
                if(UInt32.TryParse(stringValue, out coreValue))
                {
                    // Stored through an undoable command, with the raw parsed value unchanged.
                    ClientCommander.SetConsumerTimeout(CommandProcessor, FCpu, ConsumerData, coreValue);
                }
            }
        }
    }
}
