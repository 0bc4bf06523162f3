/*
 * Wraps the transport protocol's business-logic adapter for the dialog. It forwards value,
 * metadata, writes and services, but takes Enable from a second adapter. It keeps its own event:
 * the first subscriber makes it hook the events of both inner adapters, and the last unsubscribe
 * removes those hooks. Protocol changes are re-raised with this wrapper as sender and the original
 * event args. A change of the other adapter is re-raised as a new event with reason All.
 */
using System;
using System.ComponentModel;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.ViewModel
{
    /// <summary>
    /// The dialog's adapter of the transport protocol: forwards to the business-logic adapter and is enabled
    /// only while system logging is switched on (the enable adapter's value is 1); a change of the switch is
    /// passed on as a change of this adapter's state.
    /// </summary>
    internal class TransportProtocolUiAdapter : IPropertyAdapter
    {
        private readonly IPropertyAdapter m_BlPropertyAdapter;
        /// <summary>
        /// May be null; then Enable is always false and no events of it are hooked.
        /// </summary>
        private readonly IPropertyAdapter m_EnablePropertyAdapter;
        /// <summary>
        /// Combined delegate of the outside subscribers; whether it is null tells whether the inner
        /// hooks are installed.
        /// </summary>
        private EventHandler<PropertyAdapterUpdateEventArgs> m_PropertyChanged;

        internal TransportProtocolUiAdapter(IPropertyAdapter blPropertyAdapter, IPropertyAdapter enablePropertyAdapter)
        {
            m_BlPropertyAdapter = blPropertyAdapter;
            m_EnablePropertyAdapter = enablePropertyAdapter;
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

        bool IPropertyAdapter.Enable
        {
            // Convert.ToUInt32 takes numbers and numeric strings, and turns null into 0. Only 1
            // enables: 0 or 2 give false. A value it can't convert throws.
            get { return m_EnablePropertyAdapter != null && Convert.ToUInt32(m_EnablePropertyAdapter.PropertyValue) == 1; }
        }

        string IPropertyAdapter.PropertyName => m_BlPropertyAdapter.PropertyName;
        object IPropertyAdapter.PropertyOwner => m_BlPropertyAdapter.PropertyOwner;
        Type IPropertyAdapter.PropertyType => m_BlPropertyAdapter.PropertyType;

        event EventHandler<PropertyAdapterUpdateEventArgs> IPropertyAdapter.PropertyChanged
        {
            add
            {
                // Hooks only on the first subscriber, so the inner adapters never get a second
                // copy of these handlers.
                if (m_PropertyChanged == null)
                {
                    m_BlPropertyAdapter.PropertyChanged += OnPropertyChanged;
                    if (m_EnablePropertyAdapter != null)
                    {
                        m_EnablePropertyAdapter.PropertyChanged += OnEnableChanged;
                    }
                }
                m_PropertyChanged += value;
            }
            remove
            {
                // Once the last handler is gone, the inner hooks are removed; a later subscriber
                // installs them again.
                m_PropertyChanged -= value;
                if (m_PropertyChanged == null)
                {
                    m_BlPropertyAdapter.PropertyChanged -= OnPropertyChanged;
                    if (m_EnablePropertyAdapter != null)
                    {
                        m_EnablePropertyAdapter.PropertyChanged -= OnEnableChanged;
                    }
                }
            }
        }

        private void OnPropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            // Same args as the inner event, but this wrapper as sender.
            m_PropertyChanged?.Invoke(this, e);
        }

        private void OnEnableChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            // A change of the other adapter carries no change of the protocol itself, so a new
            // event with reason All is raised in its place.
            m_PropertyChanged?.Invoke(this, new PropertyAdapterUpdateEventArgs(PropertyChangedReason.All, true, false));
        }

        void IPropertyAdapter.SetValueWithoutCommand(object value)
        {
            // Command-free writes go straight to the business-logic adapter.
            m_BlPropertyAdapter.SetValueWithoutCommand(value);
        }

        object IServiceProvider.GetService(Type serviceType)
        {
            return m_BlPropertyAdapter.GetService(serviceType);
        }
    }
}
