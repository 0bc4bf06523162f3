/*
 * Every read member and the change event are forwarded to the wrapped adapter. The setter and
 * SetValueWithoutCommand do nothing, and ReadOnly is always true.
 */
using System;
using System.ComponentModel;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>
    /// Shows another property adapter read-only: its value, type and changes as they are, but no value can be set
    /// through the wrapper.
    /// </summary>
    public class BLPropertyAdapterReadOnlyWrapper : IBLPropertyAdapterReadOnlyWrapper
    {
        public BLPropertyAdapterReadOnlyWrapper(IPropertyAdapter adapter)
        {
            // A null adapter is refused here, so every forwarding member can rely on it.
            WrappedAdapter = adapter ?? throw new ArgumentNullException(nameof(adapter));
        }

        public IPropertyAdapter WrappedAdapter { get; }

        public string PropertyName => WrappedAdapter.PropertyName;

        public object PropertyOwner => WrappedAdapter.PropertyOwner;

        public Type PropertyType => WrappedAdapter.PropertyType;

        public object PropertyValue
        {
            get => WrappedAdapter.PropertyValue;
            // Writes are dropped without an error, so only ReadOnly tells a caller the value was
            // refused.
            set { }
        }

        public bool ReadOnly => true;

        public void SetValueWithoutCommand(object value)
        {
        }

        public TypeConverter TypeConverter => WrappedAdapter.TypeConverter;

        public object TypeEditor => WrappedAdapter.TypeEditor;

        public bool Browsable => WrappedAdapter.Browsable;

        public bool Enable => WrappedAdapter.Enable;

        /// <summary>
        /// Handlers are attached to the wrapped adapter itself, so they receive its changes
        /// directly.
        /// </summary>
        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            add => WrappedAdapter.PropertyChanged += value;
            remove => WrappedAdapter.PropertyChanged -= value;
        }

        public object GetService(Type serviceType) => WrappedAdapter.GetService(serviceType);
    }
}
