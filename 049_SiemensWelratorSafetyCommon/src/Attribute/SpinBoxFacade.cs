// Binds a numeric up-down to a property adapter (074's runtime group leaf binds the F-OB number and priority so): the spin box
// shows the adapter's value (read-only where the adapter is); a value the user sets is written to the adapter, in the
// adapter's property type where that is a number.
using System;
using System.Globalization;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.UI.Controls;

namespace Siemens.Welrator.Safety.Common.Attribute
{
    public class SpinBoxFacade : IControlFacade
    {
        public string Tag { get; set; }

        private readonly System.Windows.Forms.NumericUpDown m_SpinBox;
        private IPropertyAdapter m_Adapter;
        private bool m_Showing;

        public SpinBoxFacade(System.Windows.Forms.NumericUpDown spinBox)
        {
            m_SpinBox = spinBox ?? throw new ArgumentNullException(nameof(spinBox));
            m_SpinBox.ValueChanged += OnSpinBoxValueChanged;
        }

        public IPropertyAdapter Adapter
        {
            get { return m_Adapter; }
            set
            {
                if (m_Adapter != null)
                {
                    m_Adapter.PropertyChanged -= OnAdapterPropertyChanged;
                }

                m_Adapter = value;
                if (m_Adapter != null)
                {
                    m_Adapter.PropertyChanged += OnAdapterPropertyChanged;
                }

                ShowAdapterValue();
            }
        }

        /// <summary>The spin box the facade binds.</summary>
        public System.Windows.Forms.NumericUpDown Control => m_SpinBox;

        public void Dispose()
        {
            m_SpinBox.ValueChanged -= OnSpinBoxValueChanged;
            Adapter = null;
        }

        private void OnAdapterPropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            ShowAdapterValue();
        }

        private void ShowAdapterValue()
        {
            m_Showing = true;
            try
            {
                object value = m_Adapter?.PropertyValue;
                if (value is IConvertible convertible)
                {
                    decimal number = convertible.ToDecimal(CultureInfo.InvariantCulture);
                    m_SpinBox.Value = Math.Min(m_SpinBox.Maximum, Math.Max(m_SpinBox.Minimum, number));
                }

                m_SpinBox.ReadOnly = m_Adapter == null || m_Adapter.ReadOnly;
            }
            finally
            {
                m_Showing = false;
            }
        }

        private void OnSpinBoxValueChanged(object sender, EventArgs e)
        {
            if (m_Showing || m_Adapter == null || m_Adapter.ReadOnly)
            {
                return;
            }

            Type type = m_Adapter.PropertyType;
            m_Adapter.PropertyValue = type != null && type.IsPrimitive
                ? System.Convert.ChangeType(m_SpinBox.Value, type, CultureInfo.InvariantCulture)
                : m_SpinBox.Value;
        }
    }
}
