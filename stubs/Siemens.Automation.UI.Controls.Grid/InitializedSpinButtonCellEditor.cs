// Stand-in for the host framework: Siemens.Automation.UI.Controls.Grid.InitializedSpinButtonCellEditor, edits a
// cell's whole-number value with spin buttons, starting from the value the cell holds.
using System.Windows.Forms;

namespace Siemens.Automation.UI.Controls.Grid
{
    public class InitializedSpinButtonCellEditor : CellEditor
    {
        private NumericUpDown m_SpinButton;

        protected override Control CreateEditorControl()
        {
            if (m_SpinButton == null || m_SpinButton.IsDisposed)
                m_SpinButton = new NumericUpDown { Minimum = int.MinValue, Maximum = int.MaxValue };
            object value = AssociatedCell?.CellData?.Content?.ReadValue();
            if (value != null && decimal.TryParse(value.ToString(), out decimal number))
                m_SpinButton.Value = System.Math.Max(m_SpinButton.Minimum, System.Math.Min(m_SpinButton.Maximum, number));
            return m_SpinButton;
        }

        protected override Control GetEditorControl() => m_SpinButton;

        protected override object GetEditedValue() => m_SpinButton == null ? null : (object)decimal.ToInt32(m_SpinButton.Value);
    }
}
