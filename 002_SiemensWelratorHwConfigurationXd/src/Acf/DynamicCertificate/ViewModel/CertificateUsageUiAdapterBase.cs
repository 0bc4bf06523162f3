using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.ViewModel
{
    /// <summary>
    /// The certificate usage dialog's adapter of one business-logic property: forwards the value and its state to
    /// the business-logic adapter, and is enabled only while every adapter it depends on (usage switch, warning
    /// switch ...) holds true. A change of a dependency is passed on as a change of this adapter's state.
    /// </summary>
    internal class CertificateUsageUiAdapterBase : IPropertyAdapter
    {
        private readonly IPropertyAdapter m_BlPropertyAdapter;
        private readonly IList<IPropertyAdapter> m_DependentPropertyAdapters;
        private EventHandler<PropertyAdapterUpdateEventArgs> m_PropertyChanged;

        internal CertificateUsageUiAdapterBase(IPropertyAdapter blPropertyAdapter, IEnumerable<IPropertyAdapter> dependentPropertyAdapters)
        {
            m_BlPropertyAdapter = blPropertyAdapter;
            m_DependentPropertyAdapters = (dependentPropertyAdapters ?? Enumerable.Empty<IPropertyAdapter>()).Where(adapter => adapter != null).ToList();
        }

        public object PropertyValue
        {
            get { return m_BlPropertyAdapter.PropertyValue; }
            set { m_BlPropertyAdapter.PropertyValue = value; }
        }

        public TypeConverter TypeConverter => m_BlPropertyAdapter.TypeConverter;
        public object TypeEditor => m_BlPropertyAdapter.TypeEditor;
        public bool ReadOnly => m_BlPropertyAdapter.ReadOnly;
        public bool Browsable => m_BlPropertyAdapter.Browsable;
        public bool Enable => m_BlPropertyAdapter.Enable && m_DependentPropertyAdapters.All(adapter => Convert.ToBoolean(adapter.PropertyValue));
        public string PropertyName => m_BlPropertyAdapter.PropertyName;
        public object PropertyOwner => m_BlPropertyAdapter.PropertyOwner;
        public Type PropertyType => m_BlPropertyAdapter.PropertyType;

        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            add
            {
                if (m_PropertyChanged == null)
                {
                    m_BlPropertyAdapter.PropertyChanged += OnPropertyChanged;
                    foreach (IPropertyAdapter adapter in m_DependentPropertyAdapters)
                    {
                        adapter.PropertyChanged += OnDependencyChanged;
                    }
                }
                m_PropertyChanged += value;
            }
            remove
            {
                m_PropertyChanged -= value;
                if (m_PropertyChanged == null)
                {
                    m_BlPropertyAdapter.PropertyChanged -= OnPropertyChanged;
                    foreach (IPropertyAdapter adapter in m_DependentPropertyAdapters)
                    {
                        adapter.PropertyChanged -= OnDependencyChanged;
                    }
                }
            }
        }

        private void OnPropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            m_PropertyChanged?.Invoke(this, e);
        }

        private void OnDependencyChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            m_PropertyChanged?.Invoke(this, new PropertyAdapterUpdateEventArgs(PropertyChangedReason.All, true, false));
        }

        public void SetValueWithoutCommand(object value)
        {
            m_BlPropertyAdapter.SetValueWithoutCommand(value);
        }

        public object GetService(Type serviceType)
        {
            return m_BlPropertyAdapter.GetService(serviceType);
        }
    }
}
