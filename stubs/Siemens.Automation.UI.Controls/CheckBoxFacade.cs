// Stand-in for the host framework: binds a checkbox to a property adapter: the control shows the
// adapter's value and enable state, and what the user enters is written to the adapter.
namespace Siemens.Automation.UI.Controls
{
    public class CheckBoxFacade : System.IDisposable
    {
        private Siemens.Automation.Basics.DataBinding.IPropertyAdapter m_Adapter;

        public CheckBoxFacade(System.Windows.Forms.CheckBox control)
        {
            Control = control;
        }

        public System.Windows.Forms.CheckBox Control { get; }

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
                    if (Control != null) Control.CheckedChanged += OnControlChanged;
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
                if (Control != null) Control.CheckedChanged -= OnControlChanged;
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
            Control.Checked = m_Adapter.PropertyValue is bool value && value;
        }

        private void OnControlChanged(object sender, System.EventArgs e)
        {
            if (m_Adapter != null && !m_Adapter.ReadOnly && !(m_Adapter.PropertyValue is bool value && value == Control.Checked))
                m_Adapter.PropertyValue = Control.Checked;
        }
    }
}
