// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.CheckBoxCellPainter: paints a
// cell's boolean value as a check box.
using System.Windows.Forms;

namespace Siemens.Automation.UI.Controls.Grid
{
    public class CheckBoxCellPainter : CellPainter
    {
        /// <summary>Whether the box shows a third (undetermined) state too.</summary>
        public bool ThreeState { get; set; }

        /// <summary>Where the box stands in the cell.</summary>
        public Alignment CheckBoxAlignment { get; set; } = Alignment.MiddleCenter;

        protected override void DrawCenterArea()
        {
            base.DrawCenterArea();
            bool isChecked = AssociatedCell?.CellData?.Content?.ReadValue() is bool value && value;
            ControlPaint.DrawCheckBox(Graphics, Bounds.X, Bounds.Y, System.Math.Min(Bounds.Width, 13), System.Math.Min(Bounds.Height, 13), isChecked ? System.Windows.Forms.ButtonState.Checked : System.Windows.Forms.ButtonState.Normal);
        }
    }
}
