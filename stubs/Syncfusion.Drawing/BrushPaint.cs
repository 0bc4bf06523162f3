// Stands in for the Syncfusion control library (no registry serves it): paints a BrushInfo.
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Syncfusion.Drawing
{
    public static class BrushPaint
    {
        public static void FillRectangle(Graphics g, Rectangle rect, BrushInfo brush)
        {
            if (brush == null || brush.IsEmpty || rect.Width <= 0 || rect.Height <= 0)
            {
                return;
            }
            if (brush.Style == BrushStyle.Gradient && brush.GradientStyle != GradientStyle.None)
            {
                LinearGradientMode mode = brush.GradientStyle == GradientStyle.Vertical ? LinearGradientMode.Vertical : LinearGradientMode.Horizontal;
                using (Brush b = new LinearGradientBrush(rect, brush.BackColor, brush.ForeColor, mode))
                {
                    g.FillRectangle(b, rect);
                }
                return;
            }
            using (Brush b = new SolidBrush(brush.BackColor))
            {
                g.FillRectangle(b, rect);
            }
        }
    }
}
