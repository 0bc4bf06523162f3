// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.ArrowButtonDecorator: draws the
// drop-down arrow button at a cell's right edge (in the draw area when one is set, of the button width
// when one is set), pushed or greyed as its state says.
using System.Drawing;
using System.Windows.Forms;

namespace Siemens.Automation.UI.Controls.Grid
{
    public class ArrowButtonDecorator : Decorator
    {
        public Rectangle DrawArea { get; set; }

        /// <summary>The theme the button is drawn in (not used in this stand-in).</summary>
        public object ThemeInstance { get; set; }

        public ScrollButton ScrollButtonType { get; set; } = ScrollButton.Down;

        public Siemens.Automation.UI.Controls.ButtonState ButtonState { get; set; } = Siemens.Automation.UI.Controls.ButtonState.Normal;

        public int ButtonWidth { get; set; }

        public override void DrawOperation()
        {
            Rectangle area = DrawArea.IsEmpty ? Bounds : DrawArea;
            if (Graphics != null && !area.IsEmpty)
            {
                int width = System.Math.Min(ButtonWidth > 0 ? ButtonWidth : SystemInformation.VerticalScrollBarWidth, area.Width);
                System.Windows.Forms.ButtonState look;
                switch (ButtonState)
                {
                    case Siemens.Automation.UI.Controls.ButtonState.Pressed:
                        look = System.Windows.Forms.ButtonState.Pushed;
                        break;
                    case Siemens.Automation.UI.Controls.ButtonState.Disabled:
                        look = System.Windows.Forms.ButtonState.Inactive;
                        break;
                    default:
                        look = System.Windows.Forms.ButtonState.Normal;
                        break;
                }
                ControlPaint.DrawScrollButton(Graphics, new Rectangle(area.Right - width, area.Y, width, area.Height), ScrollButtonType, look);
            }
            base.DrawOperation();
        }
    }
}
