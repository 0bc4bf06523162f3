using System;
using System.ComponentModel;
using System.Linq;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.UI.PropertyAdapter;
using Siemens.Welrator.Safety.OpcUa.Client.UI.Converters;

namespace Siemens.Welrator.Safety.OpcUa.Client.UI.PropertyAdapter
{
    /// <summary>
    /// ErrorIntervalLimitAdapter
    /// </summary>
    public class ErrorIntervalLimitAdapter : ConsumerPropertyAdapterBase
    {
        /// <summary>
        /// The fCpu
        /// </summary>
        private IFCpu FCpu { get; }

        /// <summary>
        /// The Command Processor
        /// </summary>
        private ICommandProcessor CommandProcessor { get; }

        /// <summary>
        /// Observer give notice at changes on consummer data properties
        /// </summary>
        private IPropertyObserver Observer { get; set; }

        /// <summary>
        /// m_Consumer
        /// </summary>
        private readonly IFOpcUaConsumer m_Consumer;

        /// <summary>
        /// Constructor ErrorIntervalLimitAdapter
        /// </summary>
        public ErrorIntervalLimitAdapter(IConsumerData consumerData, IFCpu fCpu, ICommandProcessor commandProcessor, 
            IPropertyObserver observer, TypeConverter typeConverter)
        : base(consumerData, "SafetyErrorIntervalLimit")
        {
            // FCpu and CommandProcessor are not null-checked, but the observer is, because it is
            // used right away.
            this.FCpu = fCpu;
            this.CommandProcessor = commandProcessor;
            this.Observer = observer ?? throw new ArgumentNullException("observer");
            // Display and parsing go through this converter, and it decides what reaches
            // SetPropertyValue.
            this.TypeConverter = typeConverter;
            this.ReadOnly = false;
            m_Consumer = (IFOpcUaConsumer)consumerData;
            // The adapter subscribes at construction time; OnDisposeManagedResources must end this
            // subscription.
            this.Observer.Observe(m_Consumer, FirePropertyChange);
        }

        /// <summary>
        /// PropertyType von der Property im backendData
        /// </summary>
        public override Type PropertyType => typeof(UInt16);

        /// <summary>
        /// get value from consumer
        /// </summary>
        protected override object GetPropertyValue()
        {
            // When the consumer is null, 600 is shown as the value.
            return ((IConsumerData)m_Consumer)?.ErrorIntervalLimit ?? (ushort)600;
        }

        /// <summary>
        /// Sets value for PropertyAdapterBase.
        /// </summary>
        /// <param name="value"></param>
        protected override void SetPropertyValue(object value)
        {
            // The untyped value is passed on unchanged; conversion and checks are left to
            // ClientCommander.
            ClientCommander.SetErrorIntervalLimit(this.CommandProcessor, this.FCpu, this.ConsumerData, value);
        }

        /// <summary>
        /// Releases backend data.
        /// </summary>
        public override void OnDisposeManagedResources()
        {
            // Unsubscribe before disposing. A second dispose would throw because Observer is set
            // to null.
            this.Observer.EndObserve(this.FirePropertyChange);
            this.Observer.Dispose();
            this.Observer = null;
        }
    }
}
