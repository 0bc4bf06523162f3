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
                    // A derived facade hands what the user enters on itself (ValidateSaveValue), when its own check lets it.
                    if (Control != null && GetType() == typeof(SecureTextBoxFacade)) Control.TextChanged += OnControlChanged;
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

        /// <summary>Writes the value to the adapter, unless the adapter's check (where it offers one) refuses it.</summary>
        protected void ValidateSaveValue(object value)
        {
            if (m_Adapter == null || m_Adapter.ReadOnly)
                return;
            var validation = m_Adapter.GetService(typeof(Siemens.Automation.Basics.DataBinding.IPropertyValidateValue)) as Siemens.Automation.Basics.DataBinding.IPropertyValidateValue;
            if (validation != null && !validation.ValidateValue(value, null, System.Globalization.CultureInfo.CurrentCulture, new RolloutInfo()))
                return;
            m_Adapter.PropertyValue = value;
        }

        /// <summary>Detaches the facade's handlers from the control; derived facades detach their own.</summary>
        protected virtual void DetachControlEvents(SecureTextBox control)
        {
        }
    }
}
