// Stand-in for the host framework: a property adapter extended by another one. The value, name and type come from
// the adapter extended; it is read only or disabled where either adapter says so, tells of the changes of both,
// and offers the services of the adapter extended, as the extending adapter (an IServiceExtender) extends them.
using System;
using System.ComponentModel;

namespace Siemens.Automation.Basics.DataBinding
{
    public class ExtendedPropertyAdapter : IPropertyAdapter
    {
        private readonly IPropertyAdapter m_PropertyAdapter;
        private readonly IPropertyAdapter m_ExtendingPropertyAdapter;

        public ExtendedPropertyAdapter(IPropertyAdapter propertyAdapter, IPropertyAdapter extendingPropertyAdapter)
        {
            m_PropertyAdapter = propertyAdapter ?? throw new ArgumentNullException(nameof(propertyAdapter));
            m_ExtendingPropertyAdapter = extendingPropertyAdapter ?? throw new ArgumentNullException(nameof(extendingPropertyAdapter));
        }

        public string PropertyName => m_PropertyAdapter.PropertyName;

        public object PropertyOwner => m_PropertyAdapter.PropertyOwner;

        public Type PropertyType => m_PropertyAdapter.PropertyType;

        public object PropertyValue
        {
            get { return m_PropertyAdapter.PropertyValue; }
            set { m_PropertyAdapter.PropertyValue = value; }
        }

        public bool ReadOnly => m_PropertyAdapter.ReadOnly || m_ExtendingPropertyAdapter.ReadOnly;

        public void SetValueWithoutCommand(object value)
        {
            m_PropertyAdapter.SetValueWithoutCommand(value);
        }

        public TypeConverter TypeConverter => m_PropertyAdapter.TypeConverter;

        public object TypeEditor => m_PropertyAdapter.TypeEditor;

        public bool Browsable => m_PropertyAdapter.Browsable && m_ExtendingPropertyAdapter.Browsable;

        public bool Enable => m_PropertyAdapter.Enable && m_ExtendingPropertyAdapter.Enable;

        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            add
            {
                m_PropertyAdapter.PropertyChanged += value;
                m_ExtendingPropertyAdapter.PropertyChanged += value;
            }
            remove
            {
                m_PropertyAdapter.PropertyChanged -= value;
                m_ExtendingPropertyAdapter.PropertyChanged -= value;
            }
        }

        public object GetService(Type serviceType)
        {
            object service = m_PropertyAdapter.GetService(serviceType);
            if (service != null && m_ExtendingPropertyAdapter is IServiceExtender extender)
            {
                service = extender.GetExtendedService(serviceType, service) ?? service;
            }
            return service ?? m_ExtendingPropertyAdapter.GetService(serviceType);
        }
    }
}
