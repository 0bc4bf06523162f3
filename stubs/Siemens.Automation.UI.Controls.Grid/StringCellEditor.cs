// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.StringCellEditor: edits a cell's
// value in a text box.
using System.Windows.Forms;

namespace Siemens.Automation.UI.Controls.Grid
{
    public class StringCellEditor : CellEditor
    {
        private Control m_TextBox;
        private bool m_ReadOnly;

        /// <summary>The text can be selected and copied, not changed; nothing is written back.</summary>
        /// <summary>The character the editor shows for each one typed (a password's); none: '\0'.</summary>
        public char PasswordChar { get; set; }

        public void EnableReadOnly()
        {
            m_ReadOnly = true;
        }

        protected override object GetEditedValue() => m_ReadOnly ? null : base.GetEditedValue();

        protected override Control CreateEditorControl()
        {
            if (m_TextBox == null || m_TextBox.IsDisposed)
                m_TextBox = new Siemens.Automation.UI.Controls.TextBox();
            if (m_TextBox is System.Windows.Forms.TextBoxBase textBox)
                textBox.ReadOnly = m_ReadOnly;
            if (m_TextBox is System.Windows.Forms.TextBox passwordBox)
                passwordBox.PasswordChar = PasswordChar;
            m_TextBox.Text = AssociatedCell?.CellData?.Content?.ReadValue()?.ToString() ?? string.Empty;
            return m_TextBox;
        }

        protected override Control GetEditorControl() => m_TextBox;
    }
}
