// Stands in for the host framework's Siemens.Automation.UI.Controls.Drawing class ControlPaint, as the PLC languages name it:
// drawing of the arrows of palettes, and how much taller a font is than the default one.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Siemens.Automation.UI.Controls.Drawing
{
    public class ControlPaint
    {
        /// <summary>Fills a triangle pointing in the given direction, centred in the rectangle.</summary>
        public static void DrawArrow(Graphics graphics, Brush brush, Rectangle rectangle, ScrollButton direction)
        {
            graphics.FillPolygon(brush, ArrowPoints(rectangle, direction));
        }

        /// <summary>An image of the rectangle's size with a downward arrow.</summary>
        public static Bitmap GetArrowImage(Brush brush, Rectangle rectangle)
        {
            var image = new Bitmap(Math.Max(1, rectangle.Width), Math.Max(1, rectangle.Height));
            using (Graphics graphics = Graphics.FromImage(image))
            {
                DrawArrow(graphics, brush, new Rectangle(Point.Empty, image.Size), ScrollButton.Down);
            }
            return image;
        }

        /// <summary>
        /// Fills the header part of the area in the colour, raised: a light line along its top and a dark one along its
        /// bottom.
        /// </summary>
        public static void Draw3DEffectHeader(Graphics graphics, Rectangle bounds, Rectangle headerRect, Color color)
        {
            Rectangle header = Rectangle.Intersect(bounds, headerRect);
            if (graphics == null || header.Width <= 0 || header.Height <= 0)
            {
                return;
            }
            using (Brush brush = new SolidBrush(color))
            {
                graphics.FillRectangle(brush, header);
            }
            using (Pen light = new Pen(System.Windows.Forms.ControlPaint.Light(color)))
            using (Pen dark = new Pen(System.Windows.Forms.ControlPaint.Dark(color)))
            {
                graphics.DrawLine(light, header.Left, header.Top, header.Right - 1, header.Top);
                graphics.DrawLine(dark, header.Left, header.Bottom - 1, header.Right - 1, header.Bottom - 1);
            }
        }

        /// <summary>How many pixels a line of the font is taller than one of the default font (negative: smaller).</summary>
        public static int CalculateFontHeightDeviationToDefaultFont(Font font, Font defaultFont, Graphics graphics)
        {
            if (font == null || defaultFont == null || graphics == null)
            {
                return 0;
            }
            return (int)Math.Round(font.GetHeight(graphics) - defaultFont.GetHeight(graphics));
        }

        private static Point[] ArrowPoints(Rectangle r, ScrollButton direction)
        {
            int cx = r.Left + r.Width / 2;
            int cy = r.Top + r.Height / 2;
            int h = Math.Max(1, Math.Min(r.Width, r.Height) / 2);
            switch (direction)
            {
                case ScrollButton.Up:
                    return new[] { new Point(cx - h, cy + h / 2), new Point(cx + h, cy + h / 2), new Point(cx, cy - h / 2) };
                case ScrollButton.Left:
                    return new[] { new Point(cx + h / 2, cy - h), new Point(cx + h / 2, cy + h), new Point(cx - h / 2, cy) };
                case ScrollButton.Right:
                    return new[] { new Point(cx - h / 2, cy - h), new Point(cx - h / 2, cy + h), new Point(cx + h / 2, cy) };
                default:
                    return new[] { new Point(cx - h, cy - h / 2), new Point(cx + h, cy - h / 2), new Point(cx, cy + h / 2) };
            }
        }
    }
}
