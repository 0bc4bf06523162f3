// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.ComboBoxCellEditor: edits a cell's
// value by choosing from a drop-down.
using System.Windows.Forms;

namespace Siemens.Automation.UI.Controls.Grid
{
    public class ComboBoxCellEditor : CellEditor
    {
        private System.Windows.Forms.ComboBox m_ComboBox;

        /// <summary>How the combo box lets the value be chosen (a list only, or free text as well).</summary>
        public ComboBoxStyle DropDownStyle { get; set; } = ComboBoxStyle.DropDownList;

        protected override Control CreateEditorControl()
        {
            if (m_ComboBox == null || m_ComboBox.IsDisposed)
                m_ComboBox = new System.Windows.Forms.ComboBox { DropDownStyle = DropDownStyle };
            ItemHashtable items = (AssociatedGrid?.Body?.GridData as ViewData)?.GetItemHash(AssociatedCell?.AssociatedColumn?.Identifier?.ToString(), AssociatedCell?.AssociatedRow?.Identifier);
            if (items != null)
            {
                m_ComboBox.Items.Clear();
                foreach (object item in items.ValueOrder)
                    m_ComboBox.Items.Add(item);
            }
            return m_ComboBox;
        }

        protected override Control GetEditorControl() => m_ComboBox;

        protected override object GetEditedValue() => m_ComboBox?.SelectedItem;
    }
}
