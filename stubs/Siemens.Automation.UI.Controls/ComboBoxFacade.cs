// Stand-in for the host framework: binds a combobox to a property adapter: the control shows the
// adapter's value and enable state, and what the user enters is written to the adapter.
namespace Siemens.Automation.UI.Controls
{
    public class ComboBoxFacade : IControlFacade
    {
        public string Tag { get; set; }

        private Siemens.Automation.Basics.DataBinding.IPropertyAdapter m_Adapter;

        public ComboBoxFacade(System.Windows.Forms.ComboBox control)
        {
            Control = control;
        }

        public System.Windows.Forms.ComboBox Control { get; }

        /// <summary>The adapter the control is bound to (null: none).</summary>
        public Siemens.Automation.Basics.DataBinding.IPropertyAdapter Adapter
        {
            get { return m_Adapter; }
            set
            {
                Unbind();
                m_Adapter = value;
                if (m_Adapter != null)
                {
                    m_Adapter.PropertyChanged += OnAdapterChanged;
                    if (Control != null) Control.SelectedIndexChanged += OnControlChanged;
                    Show();
                }
            }
        }

        public void Dispose()
        {
            Unbind();
        }

        private void Unbind()
        {
            if (m_Adapter != null)
            {
                m_Adapter.PropertyChanged -= OnAdapterChanged;
                if (Control != null) Control.SelectedIndexChanged -= OnControlChanged;
            }
            m_Adapter = null;
        }

        private void OnAdapterChanged(object sender, Siemens.Automation.Basics.DataBinding.PropertyAdapterUpdateEventArgs e)
        {
            Show();
        }

        private void Show()
        {
            if (Control == null || m_Adapter == null)
                return;
            Control.Enabled = m_Adapter.Enable;
            if (m_Adapter.PropertyValue != null && !Control.Items.Contains(m_Adapter.PropertyValue))
                Control.Items.Add(m_Adapter.PropertyValue);
            Control.SelectedItem = m_Adapter.PropertyValue;
        }

        private void OnControlChanged(object sender, System.EventArgs e)
        {
            if (m_Adapter != null && !m_Adapter.ReadOnly && !Equals(m_Adapter.PropertyValue, Control.SelectedItem))
                m_Adapter.PropertyValue = Control.SelectedItem;
        }
    }
}
