// Stands in for the DevExpress control library (no registry serves it): the layout item that holds a
// control.
using System.Drawing;
namespace DevExpress.XtraLayout
{
    public class LayoutControlItem : BaseLayoutItem
    {
        public System.Windows.Forms.Control Control { get; set; }

        // Where the control goes: the item's rectangle less its padding and text.
        public Rectangle ControlBounds
        {
            get
            {
                int textWidth = TextVisible ? TextSize.Width : 0;
                return new Rectangle(
                    Location.X + Padding.Left + textWidth,
                    Location.Y + Padding.Top,
                    System.Math.Max(0, Size.Width - Padding.Left - Padding.Right - textWidth),
                    System.Math.Max(0, Size.Height - Padding.Top - Padding.Bottom));
            }
        }
    }
}
