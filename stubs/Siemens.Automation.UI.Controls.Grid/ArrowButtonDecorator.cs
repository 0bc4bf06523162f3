// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.ArrowButtonDecorator: draws the
// drop-down arrow button at a cell's right edge.
using System.Drawing;
using System.Windows.Forms;

namespace Siemens.Automation.UI.Controls.Grid
{
    public class ArrowButtonDecorator : Decorator
    {
        public override void DrawOperation()
        {
            if (Graphics != null && !Bounds.IsEmpty)
            {
                int width = System.Math.Min(SystemInformation.VerticalScrollBarWidth, Bounds.Width);
                ControlPaint.DrawComboButton(Graphics, new Rectangle(Bounds.Right - width, Bounds.Y, width, Bounds.Height), ButtonState.Normal);
            }
            base.DrawOperation();
        }
    }
}
