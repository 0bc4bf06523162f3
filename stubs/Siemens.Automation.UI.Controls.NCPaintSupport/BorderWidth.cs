// Stands in for the host framework's Siemens.Automation.UI.Controls.NCPaintSupport class BorderWidth, as the PLC languages name it:
// the widths of the four sides of a control's border.
namespace Siemens.Automation.UI.Controls.NCPaintSupport
{
    public class BorderWidth
    {
        public BorderWidth(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public int Left { get; }
        public int Top { get; }
        public int Right { get; }
        public int Bottom { get; }
    }
}
