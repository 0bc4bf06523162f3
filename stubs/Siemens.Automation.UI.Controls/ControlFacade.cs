// Stands in for the host framework's Siemens.Automation.UI.Controls class ControlFacade<T>: the base of a facade that binds a control
// of type T to a property adapter. A derived facade shows the adapter's value in the control and saves what the user enters.
using System;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Automation.UI.Controls
{
    public abstract class ControlFacade<T> : IControlFacade where T : System.Windows.Forms.Control
    {
        private IPropertyAdapter m_Adapter;

        protected ControlFacade(T control)
        {
            Control = control;
        }

        public T Control { get; private set; }

        public string Tag { get; set; }

        public IPropertyAdapter Adapter
        {
            get { return m_Adapter; }
            set
            {
                if (ReferenceEquals(m_Adapter, value)) return;
                var oldAdapter = m_Adapter;
                if (oldAdapter != null) oldAdapter.PropertyChanged -= OnPropertyChanged;
                m_Adapter = value;
                if (m_Adapter != null) m_Adapter.PropertyChanged += OnPropertyChanged;
                OnAdapterChanged(oldAdapter, m_Adapter);
            }
        }

        protected virtual void OnAdapterChanged(IPropertyAdapter oldAdapter, IPropertyAdapter newAdapter)
        {
        }

        protected virtual void UpdateControlStateAfterPropertyChange(object sender, PropertyAdapterUpdateEventArgs e)
        {
        }

        protected virtual void UpdateControlValueFromPropertyAdapter(IPropertyAdapter adapter)
        {
        }

        protected virtual void DetachControlEvents(T control)
        {
        }

        /// <summary>Writes the value the user entered to the adapter.</summary>
        protected virtual void ValidateSaveValue(object value)
        {
            if (m_Adapter != null && !m_Adapter.ReadOnly)
            {
                m_Adapter.PropertyValue = value;
            }
        }

        private void OnPropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            UpdateControlStateAfterPropertyChange(sender, e);
            UpdateControlValueFromPropertyAdapter(m_Adapter);
        }

        public void Dispose()
        {
            if (Control != null) DetachControlEvents(Control);
            Adapter = null;
            Control = null;
        }
    }
}
