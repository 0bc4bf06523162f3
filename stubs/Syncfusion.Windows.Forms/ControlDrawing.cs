// Stands in for the Syncfusion control library (no registry serves it): draws control borders
// with Windows Forms' ControlPaint.
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms
{
    public class ControlDrawing
    {
        public void DrawBorder(Graphics g, Rectangle rect, BorderStyle borderStyle, Border3DStyle border3DStyle,
            ButtonBorderStyle borderSingle, Color borderColor)
        {
            DrawBorder(g, rect, borderStyle, border3DStyle, borderSingle, borderColor, Border3DSide.All);
        }

        public void DrawBorder(Graphics g, Rectangle rect, BorderStyle borderStyle, Border3DStyle border3DStyle,
            ButtonBorderStyle borderSingle, Color borderColor, Border3DSide sides)
        {
            switch (borderStyle)
            {
                case BorderStyle.Fixed3D:
                    ControlPaint.DrawBorder3D(g, rect, border3DStyle, sides & ~Border3DSide.Middle);
                    break;
                case BorderStyle.FixedSingle:
                    ControlPaint.DrawBorder(g, rect,
                        borderColor, (sides & Border3DSide.Left) != 0 ? 1 : 0, borderSingle,
                        borderColor, (sides & Border3DSide.Top) != 0 ? 1 : 0, borderSingle,
                        borderColor, (sides & Border3DSide.Right) != 0 ? 1 : 0, borderSingle,
                        borderColor, (sides & Border3DSide.Bottom) != 0 ? 1 : 0, borderSingle);
                    break;
            }
        }
    }
}
