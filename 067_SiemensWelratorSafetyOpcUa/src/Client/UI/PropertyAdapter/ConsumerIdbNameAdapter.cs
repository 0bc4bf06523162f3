/*
 * Edits the consumer's IDB name. A read returns the consumer's Name, or DefaultValue when the name
 * is missing or empty, and a write passes the entered text to ClientCommander.SetConsumerIdbName.
 * An observer registered on the consumer forwards changes as property-change events until
 * disposal.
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
    class ConsumerIdbNameAdapter : ConsumerPropertyAdapterBase
    {
        protected IFCpu FCpu { get; set; }
        protected ICommandProcessor CommandProcessor { get; set; }
        private IPropertyObserver Observer { get; set; }
        private IFOpcUaConsumer Consumer { get; set; }

        public ConsumerIdbNameAdapter(IConsumerData consumerData, IFCpu fCpu, ICommandProcessor commandProcessor, IPropertyObserver observer, IPropertyValidateValue valueValidator)
            : base(consumerData, OpcUaPropertyAttributes.ConsumerIdbName)
        {
            // Unlike ConsumerAdapterBase, all four dependencies are required here, including the
            // value validator; any null one throws before the observer is registered.
            FCpu = fCpu ?? throw new ArgumentNullException("fCpu");
            CommandProcessor = commandProcessor ?? throw new ArgumentNullException("commandProcessor");
            Observer = observer ?? throw new ArgumentNullException("observer");
            ValueValidator = valueValidator ?? throw new ArgumentNullException("valueValidator");
            ReadOnly = false;
            Consumer = (IFOpcUaConsumer)consumerData;
            // Registered after Consumer is assigned, and it stays active until
            // OnDisposeManagedResources ends it.
            Observer.Observe(Consumer, FirePropertyChange);
        }

        public override void OnDisposeManagedResources()
        {
            Observer.EndObserve(FirePropertyChange);
            Observer.Dispose();
            Observer = null;
        }

		// get name of block in current cpu idb which belongs to this consumer idb 
		protected override object GetPropertyValue()
        {
            // The null-conditional also covers a null consumer, which falls through to
            // DefaultValue just like an empty name.
            var idbName = Consumer?.Name;
            if (!string.IsNullOrEmpty(idbName))
            {
                return idbName;
            }
            return DefaultValue;
        }

		// set name of block in current cpu idb which should belong to this consumer idb
		protected override void SetPropertyValue(object value)
        {
            // value must not be null, since ToString is called on it; the text goes to the command
            // as it is, with no trimming or check here.
            ClientCommander.SetConsumerIdbName(CommandProcessor, FCpu, ConsumerData, value.ToString());
        }
    }
}
