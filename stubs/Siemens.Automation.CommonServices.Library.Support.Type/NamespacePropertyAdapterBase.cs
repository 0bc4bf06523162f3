// Stands in for the host framework's Siemens.Automation.CommonServices.Library.Support.Type class
// NamespacePropertyAdapterBase, as the PLC languages name it: the namespace property of a library type, shown through
// an inner property adapter that the derived class supplies (and may cache); every member is the inner adapter's.
using System;
using System.ComponentModel;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Automation.CommonServices.Library.Support.Type
{
    public abstract class NamespacePropertyAdapterBase : IPropertyAdapter
    {
        protected IPropertyAdapter InnerAdapterCache { get; set; }

        protected abstract IPropertyAdapter InnerAdapter { get; }

        protected abstract void ReloadInnerAdapterCache();

        public string PropertyName => InnerAdapter.PropertyName;

        public object PropertyOwner => InnerAdapter.PropertyOwner;

        public System.Type PropertyType => InnerAdapter.PropertyType;

        public object PropertyValue
        {
            get => InnerAdapter.PropertyValue;
            set => InnerAdapter.PropertyValue = value;
        }

        public bool ReadOnly => InnerAdapter.ReadOnly;

        public TypeConverter TypeConverter => InnerAdapter.TypeConverter;

        public object TypeEditor => InnerAdapter.TypeEditor;

        public bool Browsable => InnerAdapter.Browsable;

        public bool Enable => InnerAdapter.Enable;

        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            add => InnerAdapter.PropertyChanged += value;
            remove => InnerAdapter.PropertyChanged -= value;
        }

        public void SetValueWithoutCommand(object value)
        {
            InnerAdapter.SetValueWithoutCommand(value);
        }

        public object GetService(System.Type serviceType)
        {
            return InnerAdapter.GetService(serviceType);
        }
    }
}
