// Stand-in for the host framework: Siemens.Automation.Basics.DataBinding.ReadOnlyPropertyAdapterWrapper, a property
// adapter that shows another one's value read only (as an adapter that extends it, or alone).
using System;
using System.ComponentModel;

namespace Siemens.Automation.Basics.DataBinding
{
    public class ReadOnlyPropertyAdapterWrapper : IPropertyAdapter
    {
        private readonly IPropertyAdapter m_PropertyAdapter;

        public ReadOnlyPropertyAdapterWrapper(IPropertyAdapter propertyAdapter)
        {
            m_PropertyAdapter = propertyAdapter ?? throw new ArgumentNullException(nameof(propertyAdapter));
        }

        public string PropertyName => m_PropertyAdapter.PropertyName;

        public object PropertyOwner => m_PropertyAdapter.PropertyOwner;

        public Type PropertyType => m_PropertyAdapter.PropertyType;

        /// <summary>The wrapped adapter's value; it can't be set through the wrapper.</summary>
        public object PropertyValue
        {
            get { return m_PropertyAdapter.PropertyValue; }
            set { throw new InvalidOperationException("The property " + PropertyName + " is read only."); }
        }

        public bool ReadOnly => true;

        public void SetValueWithoutCommand(object value)
        {
            throw new InvalidOperationException("The property " + PropertyName + " is read only.");
        }

        public TypeConverter TypeConverter => m_PropertyAdapter.TypeConverter;

        public object TypeEditor => null;

        public bool Browsable => m_PropertyAdapter.Browsable;

        public bool Enable => m_PropertyAdapter.Enable;

        /// <summary>The wrapper itself never changes: the changes are the wrapped adapter's.</summary>
        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            add { }
            remove { }
        }

        public object GetService(Type serviceType) => m_PropertyAdapter.GetService(serviceType);
    }
}
