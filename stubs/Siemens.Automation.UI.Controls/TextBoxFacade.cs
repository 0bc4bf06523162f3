// Stands in for the host framework's Siemens.Automation.UI.Controls class TextBoxFacade: binds a text box to a
// property adapter. The text box shows the adapter's value; when the text box is left with changed text, the text
// is written to the adapter (Writing before, Written after); a value the adapter refuses is shown by the error
// provider, if there is one.
using System;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Automation.UI.Controls
{
    public class TextBoxFacade : IControlFacade
    {
        public string Tag { get; set; }

        private readonly System.Windows.Forms.TextBox m_TextBox;
        private readonly System.Windows.Forms.ErrorProvider m_ErrorProvider;
        private IPropertyAdapter m_Adapter;

        public TextBoxFacade(System.Windows.Forms.TextBox textBox, System.Windows.Forms.ErrorProvider errorProvider = null)
        {
            m_TextBox = textBox ?? throw new ArgumentNullException(nameof(textBox));
            m_ErrorProvider = errorProvider;
            m_TextBox.Validated += OnTextBoxValidated;
        }

        public event EventHandler Writing;

        public event EventHandler Written;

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

        public void Dispose()
        {
            m_TextBox.Validated -= OnTextBoxValidated;
            Adapter = null;
        }

        private void OnAdapterPropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            ShowAdapterValue();
        }

        private void ShowAdapterValue()
        {
            m_TextBox.Text = m_Adapter?.PropertyValue?.ToString() ?? string.Empty;
            m_TextBox.ReadOnly = m_Adapter == null || m_Adapter.ReadOnly;
        }

        private void OnTextBoxValidated(object sender, EventArgs e)
        {
            if (m_Adapter == null || m_Adapter.ReadOnly
                || string.Equals(m_TextBox.Text, m_Adapter.PropertyValue?.ToString() ?? string.Empty, StringComparison.Ordinal))
            {
                return;
            }

            UpdateValue(m_TextBox.Text);
        }

        /// <summary>Writes the text to the adapter now (Writing before, Written after); nothing without a writable adapter.</summary>
        public void UpdateValue(string text)
        {
            if (m_Adapter == null || m_Adapter.ReadOnly)
            {
                return;
            }

            Writing?.Invoke(this, EventArgs.Empty);
            try
            {
                m_Adapter.PropertyValue = text;
                m_ErrorProvider?.SetError(m_TextBox, string.Empty);
            }
            catch (Exception exception) when (m_ErrorProvider != null && !(exception is OutOfMemoryException))
            {
                m_ErrorProvider.SetError(m_TextBox, exception.Message);
            }

            Written?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>The text box the facade binds.</summary>
        public System.Windows.Forms.TextBox Control => m_TextBox;
    }
}
