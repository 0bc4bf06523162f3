/*
 * Shared base for consumer property adapters that need an IFCpu, a command processor and an
 * observer. The constructor stores them, requires a non-null observer, marks the property writable
 * and starts observing the consumer, and disposal stops that observation. PropertyType is string
 * unless a subclass overrides it.
 */
using Siemens.Automation.CommonServices;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.UI.PropertyAdapter;
using System;

namespace Siemens.Welrator.Safety.OpcUa.Client.UI.PropertyAdapter
{
    public abstract class ConsumerAdapterBase : ConsumerPropertyAdapterBase
    {
        protected IFCpu FCpu { get; }
        protected ICommandProcessor CommandProcessor { get; }
        protected IPropertyObserver Observer { get; set; }
        protected IFOpcUaConsumer Consumer { get; }

        protected ConsumerAdapterBase(IConsumerData consumerData, IFCpu fCpu, ICommandProcessor commandProcessor,
            IPropertyObserver observer, IPropertyValidateValue valueValidator, string propertyName)
            : base(consumerData, propertyName)
        {
            FCpu = fCpu;
            CommandProcessor = commandProcessor;

            // Only the observer is checked for null; the IFCpu, the command processor and
            // ValueValidator may be null.
            Observer = observer ?? throw new ArgumentNullException("observer");
            ValueValidator = valueValidator;
            ReadOnly = false;
            Consumer = (IFOpcUaConsumer)consumerData;
            // Registration comes last because it needs Consumer to be assigned first.
            Observer.Observe(Consumer, FirePropertyChange);
        }

        public override Type PropertyType => typeof(string);

        public override void OnDisposeManagedResources()
        {
            Observer.EndObserve(FirePropertyChange);
            Observer.Dispose();
            Observer = null;
        }
    }
}
