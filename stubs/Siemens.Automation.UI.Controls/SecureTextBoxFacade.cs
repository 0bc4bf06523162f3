// Stand-in for the host framework: binds a securetextbox to a property adapter: the control shows the
// adapter's value and enable state, and what the user enters is written to the adapter.
namespace Siemens.Automation.UI.Controls
{
    public class SecureTextBoxFacade : System.IDisposable
    {
        private Siemens.Automation.Basics.DataBinding.IPropertyAdapter m_Adapter;

        public SecureTextBoxFacade(SecureTextBox control)
        {
            Control = control;
        }

        public SecureTextBox Control { get; }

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
                    if (Control != null) Control.TextChanged += OnControlChanged;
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
                if (Control != null) Control.TextChanged -= OnControlChanged;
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
            Control.ReadOnly = m_Adapter.ReadOnly;
        }

        /// <summary>The entered password is handed to the adapter as a secure string.</summary>
        private void OnControlChanged(object sender, System.EventArgs e)
        {
            if (m_Adapter != null && !m_Adapter.ReadOnly)
                m_Adapter.PropertyValue = Control.SecureText;
        }

        /// <summary>Detaches the facade's handlers from the control; derived facades detach their own.</summary>
        protected virtual void DetachControlEvents(SecureTextBox control)
        {
        }
    }
}
