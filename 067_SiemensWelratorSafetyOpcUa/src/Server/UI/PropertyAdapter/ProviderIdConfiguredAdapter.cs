using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.UI.PropertyAdapter;

namespace Siemens.Welrator.Safety.OpcUa.Server.UI.PropertyAdapter
{
    /// <summary>
    /// The adapter for the ProviderIDConfigured property at the provider.
    /// This property refers to the actively configured number at the provider.
    /// Another read-only property is the device that has been used for the activation of the provider.
    /// </summary>
    public class ProviderIdConfiguredAdapter : ProviderPropertyAdapterBase
    {
        /// <summary>
        /// Looked up once at construction, so the adapter keeps pointing at this provider instance
        /// even if the CPU's provider list changes later.
        /// </summary>
        private readonly IFOpcUaProvider m_Provider;
        private readonly IFCpu m_FCpu;
        private readonly ICommandProcessor m_CommandProcessor;
        private IPropertyObserver m_Observer;

        /// <summary>
        /// Initializes this property adapter with an <see cref="IFOpcUaProvider"/> and an
        /// observer that notifies when changes of the <see cref="IFOpcUaProvider.ProviderId"/> has occurred.
        /// </summary>
        /// <param name="providerData">The provider object relevant for this property.</param>
        /// <param name="fCpu">The F-CPU containing the provider.</param>
        /// <param name="commandProcessor">The command processor.</param>
        /// <param name="observer">The observer that tracks changes of <see cref="IFOpcUaProvider.ProviderId"/></param>
        /// <param name="valueValidator">A property value validator.</param>
        public ProviderIdConfiguredAdapter(IProviderData providerData, IFCpu fCpu, ICommandProcessor commandProcessor, IPropertyObserver observer, IPropertyValidateValue valueValidator)
            : base(providerData, "SafetyProviderIDConfigured")
        {
            // Unlike the other provider adapters, this property is editable in the editor.
            ReadOnly = false;
            // Throws InvalidOperationException when the CPU has no provider with a matching node
            // id, so construction fails rather than yielding an adapter with no provider.
            m_Provider = GetProvider(fCpu);
            m_FCpu = fCpu;
            m_CommandProcessor = commandProcessor;
            // Checked before use because the very next step subscribes through it.
            m_Observer = observer ?? throw new ArgumentNullException("observer");
            // Every observed change of the provider raises a property change so the editor
            // refreshes the shown number.
            m_Observer.Observe(m_Provider, FirePropertyChange);
            ValueValidator = valueValidator;
        }

        /// <summary>
        /// Returns the <see cref="System.Type"/> for this property.
        /// </summary>
        public override Type PropertyType => typeof (string);

        /// <summary>
        /// Gets the current value of the property.
        /// </summary>
        protected override object GetPropertyValue() => ((IProviderData) m_Provider)?.ProviderId.ToString() ?? DefaultValue;

        /// <summary>
        /// Sets the value of the property.
        /// </summary>
        protected override void SetPropertyValue(object value)
        {
            // Input that is not a string or does not parse as an unsigned 32-bit number (empty,
            // negative, over 4294967295) is silently ignored and nothing is sent.
            if (value is string providerIdString && uint.TryParse(providerIdString, out var providerId))
            {
                // The change goes through the command processor instead of writing the provider
                // directly; the displayed value updates once the observer reports the change.
                ServerCommander.SetProviderId(m_CommandProcessor, m_FCpu, ((IProviderData)m_Provider)?.UaNodeId, providerId);
            }
        }

        /// <summary>
        /// Unsubscribe before disposing so no callback reaches a disposed observer; clearing the
        /// field makes a second dispose call a no-op.
        /// </summary>
        public override void OnDisposeManagedResources()
        {
            m_Observer?.EndObserve(FirePropertyChange);
            m_Observer?.Dispose();
            m_Observer = null;
        }
    }
}
