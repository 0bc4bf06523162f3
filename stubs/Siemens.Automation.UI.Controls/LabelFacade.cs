// Stand-in for the host framework: binds a label to a property adapter: the control shows the
// adapter's value and enable state, and what the user enters is written to the adapter.
namespace Siemens.Automation.UI.Controls
{
    public class LabelFacade : System.IDisposable
    {
        private Siemens.Automation.Basics.DataBinding.IPropertyAdapter m_Adapter;

        public LabelFacade(System.Windows.Forms.Label control)
        {
            Control = control;
        }

        public System.Windows.Forms.Label Control { get; }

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
            Control.Text = m_Adapter.PropertyValue?.ToString() ?? string.Empty;
        }
    }
}
