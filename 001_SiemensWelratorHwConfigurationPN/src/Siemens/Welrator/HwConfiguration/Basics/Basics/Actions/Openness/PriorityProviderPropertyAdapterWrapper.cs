/*
 * Forwards every IPropertyAdapter member to the wrapped adapter unchanged and adds only a fixed
 * Priority. GetService returns the wrapper itself when asked for IPriorityProvider, so anyone who
 * finds the priority through the service lookup gets this value. Every other service type is
 * answered by the wrapped adapter.
 */
using System;
using System.ComponentModel;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.Openness
{
    /// <summary>
    /// A property adapter that gives another adapter a priority (the order in which the adapters of one
    /// property are asked); everything else is the wrapped adapter's.
    /// </summary>
    public class PriorityProviderPropertyAdapterWrapper : IPropertyAdapter, IPriorityProvider
    {
        private readonly IPropertyAdapter m_WrappedAdapter;

        public PriorityProviderPropertyAdapterWrapper(IPropertyAdapter wrappedAdapter, int priority)
        {
            // A null adapter throws here, so the forwarding members need no null checks.
            m_WrappedAdapter = wrappedAdapter ?? throw new ArgumentNullException(nameof(wrappedAdapter));
            Priority = priority;
        }

        /// <summary>
        /// Set once at construction with no range check, so any int is accepted.
        /// </summary>
        public int Priority { get; }

        public string PropertyName => m_WrappedAdapter.PropertyName;

        public object PropertyOwner => m_WrappedAdapter.PropertyOwner;

        public Type PropertyType => m_WrappedAdapter.PropertyType;

        public object PropertyValue
        {
            get => m_WrappedAdapter.PropertyValue;
            set => m_WrappedAdapter.PropertyValue = value;
        }

        public bool ReadOnly => m_WrappedAdapter.ReadOnly;

        public TypeConverter TypeConverter => m_WrappedAdapter.TypeConverter;

        public object TypeEditor => m_WrappedAdapter.TypeEditor;

        public bool Browsable => m_WrappedAdapter.Browsable;

        public bool Enable => m_WrappedAdapter.Enable;

        /// <summary>
        /// Handlers are attached to the wrapped adapter itself, so removing one through the wrapper
        /// also detaches it there.
        /// </summary>
        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            add => m_WrappedAdapter.PropertyChanged += value;
            remove => m_WrappedAdapter.PropertyChanged -= value;
        }

        public void SetValueWithoutCommand(object value)
        {
            m_WrappedAdapter.SetValueWithoutCommand(value);
        }

        public object GetService(Type serviceType)
        {
            // The exact type is compared, so a request for IPropertyAdapter goes to the wrapped
            // adapter and may get that adapter back rather than the wrapper.
            return serviceType == typeof(IPriorityProvider) ? this : m_WrappedAdapter.GetService(serviceType);
        }
    }
}
