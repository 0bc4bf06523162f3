/*
 * Wraps a single business-logic adapter for the dialog. Value, metadata, change events,
 * command-free writes and service lookups all pass through unchanged. Only Enable is overridden.
 */
using System;
using System.ComponentModel;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.ViewModel
{
    /// <summary>
    /// The dialog's adapter of the EnableSystemLogging switch: forwards everything to the business-logic
    /// adapter; the switch itself is always enabled.
    /// </summary>
    internal class EnableSysLogUiAdapter : IPropertyAdapter
    {
        /// <summary>
        /// Every member dereferences this without a check, so it must not be null.
        /// </summary>
        private readonly IPropertyAdapter m_BlPropertyAdapter;

        internal EnableSysLogUiAdapter(IPropertyAdapter blPropertyAdapter)
        {
            m_BlPropertyAdapter = blPropertyAdapter;
        }

        object IPropertyAdapter.PropertyValue
        {
            get { return m_BlPropertyAdapter.PropertyValue; }
            set { m_BlPropertyAdapter.PropertyValue = value; }
        }

        TypeConverter IPropertyAdapter.TypeConverter => m_BlPropertyAdapter.TypeConverter;
        object IPropertyAdapter.TypeEditor => m_BlPropertyAdapter.TypeEditor;
        bool IPropertyAdapter.ReadOnly => m_BlPropertyAdapter.ReadOnly;
        bool IPropertyAdapter.Browsable => m_BlPropertyAdapter.Browsable;
        /// <summary>
        /// Constant, whatever the inner adapter's Enable says.
        /// </summary>
        bool IPropertyAdapter.Enable => true;
        string IPropertyAdapter.PropertyName => m_BlPropertyAdapter.PropertyName;
        object IPropertyAdapter.PropertyOwner => m_BlPropertyAdapter.PropertyOwner;
        Type IPropertyAdapter.PropertyType => m_BlPropertyAdapter.PropertyType;

        event EventHandler<PropertyAdapterUpdateEventArgs> IPropertyAdapter.PropertyChanged
        {
            // Handlers are attached to the inner adapter directly, so this wrapper keeps no
            // subscription state of its own.
            add { m_BlPropertyAdapter.PropertyChanged += value; }
            remove { m_BlPropertyAdapter.PropertyChanged -= value; }
        }

        void IPropertyAdapter.SetValueWithoutCommand(object value)
        {
            // Goes to the inner adapter's SetValueWithoutCommand, not through the PropertyValue
            // setter above.
            m_BlPropertyAdapter.SetValueWithoutCommand(value);
        }

        object IServiceProvider.GetService(Type serviceType)
        {
            // Service lookups are answered entirely by the inner adapter.
            return m_BlPropertyAdapter.GetService(serviceType);
        }
    }
}
