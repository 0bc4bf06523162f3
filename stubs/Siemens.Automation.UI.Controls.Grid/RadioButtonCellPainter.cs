// Stand-in for the host framework: paints a cell as a radio button, checked when the cell's value is true, with the
// text for its state beside it.
using System.Windows.Forms;
using Siemens.Automation.Basics;

namespace Siemens.Automation.UI.Controls.Grid
{
    public class RadioButtonCellPainter : CellPainter
    {
        public MultiLanguageString CheckedStateText { get; set; }

        public MultiLanguageString UnCheckedStateText { get; set; }

        protected override void DrawCenterArea()
        {
            base.DrawCenterArea();
            bool isChecked = AssociatedCell?.CellData?.Content?.ReadValue() is bool value && value;
            int size = System.Math.Min(Bounds.Height, 13);
            ControlPaint.DrawRadioButton(Graphics, Bounds.X, Bounds.Y, size, size, isChecked ? System.Windows.Forms.ButtonState.Checked : System.Windows.Forms.ButtonState.Normal);
            string text = (isChecked ? CheckedStateText : UnCheckedStateText)?.ToString();
            if (!string.IsNullOrEmpty(text))
                TextRenderer.DrawText(Graphics, text, Font ?? Control.DefaultFont, new System.Drawing.Point(Bounds.X + size + 4, Bounds.Y), ForeColor);
        }
    }
}
