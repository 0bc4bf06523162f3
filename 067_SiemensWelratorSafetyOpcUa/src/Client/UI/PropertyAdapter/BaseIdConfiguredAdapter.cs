/*
 * Adapts the configured safety base ID of an OPC UA consumer for the property view. A read shows
 * the consumer's BaseId as text, and a write parses the entered text as a GUID and sends it
 * through ClientCommander.SetBaseId. An observer on the consumer raises property changes until the
 * adapter is disposed.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.UI.PropertyAdapter;
using Siemens.Welrator.Safety.Interface.FOM;
using System;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.OpcUa.Client.UI.PropertyAdapter
{
    public class BaseIdConfiguredAdapter : ConsumerPropertyAdapterBase
    {
        #region Private Members

        private IFOpcUaConsumer m_Consumer;
        private IPropertyObserver m_Observer;
        private IFCpu m_FCpu;
        private ICommandProcessor m_CommandProcessor;

        #endregion

        #region Constructor

        public BaseIdConfiguredAdapter(IConsumerData consumerData, IFCpu fCpu, ICommandProcessor commandProcessor,
            IPropertyObserver observer, IPropertyValidateValue valueValidator)
            : base(consumerData, OpcUaPropertyAttributes.BaseIdConfigured)
        {
            m_FCpu = fCpu;
            m_CommandProcessor = commandProcessor;
            // consumerData must implement IFOpcUaConsumer or this cast throws; the observer null
            // check comes only after the IFCpu and the command processor are stored.
            m_Consumer = (IFOpcUaConsumer)consumerData;
            m_Observer = observer ?? throw new ArgumentNullException("observer");
            // Observe runs after m_Consumer is assigned because it registers on that consumer.
            m_Observer.Observe(m_Consumer, FirePropertyChange);

            ValueValidator = valueValidator;
            ReadOnly = false;
        }

        #endregion

        #region Protected Methods

        protected override object GetPropertyValue()
        {
            if (ConsumerData == null)
            {
                return DefaultValue;
            }
            // m_Consumer is the same object as ConsumerData, so the null check above covers it
            // too.
            return m_Consumer.BaseId.ToString();
        }

        protected override void SetPropertyValue(object value)
        {
            var isResetCoupling = false;
            // An entry of "0" is replaced by the all-zero GUID text and marks the write as a
            // reset; any other text reaches the parse unchanged.
            if (value?.ToString() == "0")
            {
                value = "00000000-0000-0000-0000-000000000000";
                isResetCoupling = true;
            }

            // Text that is not a GUID, or a null value, fails the parse, and no command is sent.
            if (Guid.TryParse(value?.ToString(), out var guid))
            {
                // This is computed before SetBaseId, so it compares against the value stored
                // before the command. Entering "0" while BaseId already reads as all zeros makes
                // it true, and a property change is then raised directly after the command.
                var updatePropertyView = isResetCoupling && m_Consumer != null && m_Consumer.BaseId.ToString() == value?.ToString();
                ClientCommander.SetBaseId(m_CommandProcessor, m_FCpu, ConsumerData, guid);
                if (updatePropertyView)
                {
                    FirePropertyChange(this, null);
                }
            }
        }

        public override void OnDisposeManagedResources()
        {
            // Observation ends before the observer is disposed and released.
            m_Observer.EndObserve(FirePropertyChange);
            m_Observer.Dispose();
            m_Observer = null;
        }

        #endregion
    }
}
