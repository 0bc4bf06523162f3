using System;
using System.Linq;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.UI.PropertyAdapter;

namespace Siemens.Welrator.Safety.OpcUa.Client.UI.PropertyAdapter
{
    /// <summary>
    /// OperatorAckNecessaryAdapter
    /// </summary>
    public class OperatorAckNecessaryAdapter : ConsumerPropertyAdapterBase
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
        /// Constructor OperatorAckNecessaryAdapter
        /// </summary>
        public OperatorAckNecessaryAdapter(IConsumerData consumerData, IFCpu fCpu, ICommandProcessor commandProcessor, IPropertyObserver observer)
        : base(consumerData, "SafetyOperatorAckNecessary")
        {
            this.FCpu = fCpu;
            this.CommandProcessor = commandProcessor;
            // A null observer is rejected because it is needed on the next lines for subscribing.
            this.Observer = observer ?? throw new ArgumentNullException("observer");
            this.ReadOnly = false;
            // The hard cast assumes every IConsumerData passed in also implements IFOpcUaConsumer;
            // otherwise construction throws InvalidCastException.
            m_Consumer = (IFOpcUaConsumer)consumerData;
            this.Observer.Observe(m_Consumer, this.FirePropertyChange);
        }

        /// <summary>
        /// PropertyType von der Property im backendData
        /// </summary>
        public override Type PropertyType => typeof(bool);

        /// <summary>
        /// get value from consumer
        /// </summary>
        protected override object GetPropertyValue()
        {
            // When the consumer is null, the property shows false.
            return ((IConsumerData)m_Consumer)?.OperatorAckNecessary ?? false;
        }

        /// <summary>
        /// Sets value for PropertyAdapterBase.
        /// </summary>
        /// <param name="value"></param>
        protected override void SetPropertyValue(object value)
        {
            // The value is passed through as an object; the caller is expected to supply a bool.
            ClientCommander.SetOperatorAckNecessary(this.CommandProcessor, this.FCpu, this.ConsumerData, value);
        }

        /// <summary>
        /// Releases backend data.
        /// </summary>
        public override void OnDisposeManagedResources()
        {
            // This mirrors the constructor's subscription. Observer is nulled afterward, so
            // disposing twice would throw.
            this.Observer.EndObserve(this.FirePropertyChange);
            this.Observer.Dispose();
            this.Observer = null;
        }
    }
}
