// Stand-in for the host framework: binds a button to a property adapter: the control shows the
// adapter's value and enable state, and what the user enters is written to the adapter.
namespace Siemens.Automation.UI.Controls
{
    public class ButtonFacade : System.IDisposable
    {
        private Siemens.Automation.Basics.DataBinding.IPropertyAdapter m_Adapter;

        public ButtonFacade(System.Windows.Forms.Button control)
        {
            Control = control;
        }

        public System.Windows.Forms.Button Control { get; }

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
                    if (Control != null) Control.Click += OnControlClicked;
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
                if (Control != null) Control.Click -= OnControlClicked;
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
            Control.Text = m_Adapter.PropertyValue as string ?? Control.Text;
        }

        /// <summary>A click is handed to the adapter as the button's command (its value set to true).</summary>
        private void OnControlClicked(object sender, System.EventArgs e)
        {
            if (m_Adapter != null && !m_Adapter.ReadOnly)
                m_Adapter.PropertyValue = true;
        }
    }
}
