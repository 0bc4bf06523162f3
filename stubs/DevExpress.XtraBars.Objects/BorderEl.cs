// Stands in for the DevExpress control library (no registry serves it): the border of a bar object (title
// bar, tab).
using System.Drawing;
namespace DevExpress.XtraBars.Objects
{
    public class BorderEl
    {
        // The sides of a docked window that get an outer border.
        [System.Flags]
        public enum BorderElSides
        {
            None = 0,
            Left = 1,
            Right = 2
        }

        public Color Color { get; set; } = SystemColors.ControlDark;

        public int Width { get; set; } = 1;

        public virtual void Draw(Graphics g, Rectangle bounds)
        {
            if (Width <= 0)
            {
                return;
            }
            using (Pen pen = new Pen(Color, Width))
            {
                g.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
            }
        }
    }
}
