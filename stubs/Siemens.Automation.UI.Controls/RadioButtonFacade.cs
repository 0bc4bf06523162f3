// Stand-in for the host framework: binds a group of radio buttons to one property adapter: each button stands for
// the value at the end of its tag (after the last '#'); the button of the adapter's value is checked, and checking a
// button writes its value to the adapter.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Automation.UI.Controls
{
    public class RadioButtonFacade : IDisposable
    {
        private readonly List<System.Windows.Forms.RadioButton> m_RadioButtons = new List<System.Windows.Forms.RadioButton>();
        private IPropertyAdapter m_Adapter;
        private bool m_Updating;

        public RadioButtonFacade(System.Windows.Forms.RadioButton radioButton)
        {
            AddRadioButton(radioButton);
        }

        public void AddRadioButton(System.Windows.Forms.RadioButton radioButton)
        {
            if (radioButton == null || m_RadioButtons.Contains(radioButton))
                return;
            m_RadioButtons.Add(radioButton);
            radioButton.CheckedChanged += OnCheckedChanged;
            Show();
        }

        public IPropertyAdapter Adapter
        {
            get => m_Adapter;
            set
            {
                if (m_Adapter != null)
                    m_Adapter.PropertyChanged -= OnAdapterChanged;
                m_Adapter = value;
                if (m_Adapter != null)
                    m_Adapter.PropertyChanged += OnAdapterChanged;
                Show();
            }
        }

        private static string ValueOf(System.Windows.Forms.RadioButton radioButton)
        {
            string tag = radioButton.Tag as string ?? string.Empty;
            return tag.Split('#').Last();
        }

        private void OnAdapterChanged(object sender, PropertyAdapterUpdateEventArgs e) => Show();

        private void Show()
        {
            if (m_Adapter == null)
                return;
            m_Updating = true;
            try
            {
                string value = Convert.ToString(m_Adapter.PropertyValue, CultureInfo.InvariantCulture);
                foreach (var radioButton in m_RadioButtons)
                {
                    radioButton.Enabled = m_Adapter.Enable && !m_Adapter.ReadOnly;
                    radioButton.Checked = ValueOf(radioButton) == value;
                }
            }
            finally
            {
                m_Updating = false;
            }
        }

        private void OnCheckedChanged(object sender, EventArgs e)
        {
            var radioButton = (System.Windows.Forms.RadioButton)sender;
            if (m_Updating || m_Adapter == null || m_Adapter.ReadOnly || !radioButton.Checked)
                return;
            object value = ValueOf(radioButton);
            if (m_Adapter.PropertyType != null && m_Adapter.PropertyType != typeof(object))
                value = Convert.ChangeType(value, m_Adapter.PropertyType, CultureInfo.InvariantCulture);
            m_Adapter.PropertyValue = value;
        }

        public void Dispose()
        {
            foreach (var radioButton in m_RadioButtons)
                radioButton.CheckedChanged -= OnCheckedChanged;
            m_RadioButtons.Clear();
            Adapter = null;
        }
    }
}
