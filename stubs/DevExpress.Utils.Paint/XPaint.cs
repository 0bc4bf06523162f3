// Stands in for the DevExpress control library (no registry serves it): the painter of the primitives the
// editors and bars draw (rectangles, images, check boxes, coloured text).
using System.Drawing;
using System.Windows.Forms;
namespace DevExpress.Utils.Paint
{
    public class XPaint
    {
        private static XPaint graphics = new XPaint();

        // The painter in use.
        public static XPaint Graphics
        {
            get { return graphics; }
            set { graphics = value ?? new XPaint(); }
        }

        public virtual void BeginPaint(System.Drawing.Graphics g)
        {
        }

        public virtual void EndPaint(System.Drawing.Graphics g)
        {
        }

        public virtual void FillRectangle(System.Drawing.Graphics g, Brush brush, Rectangle r)
        {
            if (r.Width > 0 && r.Height > 0)
            {
                g.FillRectangle(brush, r);
            }
        }

        public void FillRectangle(System.Drawing.Graphics g, Brush brush, int x, int y, int width, int height)
        {
            FillRectangle(g, brush, new Rectangle(x, y, width, height));
        }

        public virtual void DrawRectangle(System.Drawing.Graphics g, Pen pen, Rectangle r)
        {
            g.DrawRectangle(pen, r);
        }

        public virtual void FillRegion(System.Drawing.Graphics g, Brush brush, Region region)
        {
            g.FillRegion(brush, region);
        }

        public void DrawImage(System.Drawing.Graphics g, Image image, Point p)
        {
            if (image != null)
            {
                DrawImage(g, image, new Rectangle(p, image.Size));
            }
        }

        public void DrawImage(System.Drawing.Graphics g, Image image, Rectangle dest)
        {
            if (image != null)
            {
                DrawImage(g, image, dest, new Rectangle(Point.Empty, image.Size), true);
            }
        }

        // Draws the source part of the image into dest; a disabled image is drawn greyed.
        public virtual void DrawImage(System.Drawing.Graphics g, Image image, Rectangle dest, Rectangle src, bool enabled)
        {
            if (image == null)
            {
                return;
            }
            if (enabled)
            {
                g.DrawImage(image, dest, src, GraphicsUnit.Pixel);
            }
            else
            {
                ControlPaint.DrawImageDisabled(g, image, dest.X, dest.Y, Color.Transparent);
            }
        }

        public virtual void DrawCheckBox(System.Drawing.Graphics g, Rectangle r, ButtonState state)
        {
            ControlPaint.DrawCheckBox(g, r, state);
        }

        public virtual void DrawRadioButton(System.Drawing.Graphics g, Rectangle r, ButtonState state)
        {
            ControlPaint.DrawRadioButton(g, r, state);
        }

        public virtual void DrawString(System.Drawing.Graphics g, string text, Font font, Brush brush, Rectangle r, StringFormat format)
        {
            g.DrawString(text ?? "", font ?? Control.DefaultFont, brush, r, format ?? StringFormat.GenericDefault);
        }

        // Draws the text run by run, each on its own background, left to right from the bounds.
        public virtual void MultiColorDrawString(System.Drawing.Graphics g, MultiColorDrawStringParams p)
        {
            if (p.BackBrush != null)
            {
                g.FillRectangle(p.BackBrush, p.Bounds);
            }
            if (string.IsNullOrEmpty(p.Text) || p.Ranges == null)
            {
                return;
            }
            StringFormat format = p.Format ?? StringFormat.GenericDefault;
            float x = p.Bounds.X;
            Font font = Control.DefaultFont;
            foreach (CharacterRangeWithFormat range in p.Ranges)
            {
                if (range.First >= p.Text.Length || range.Length <= 0)
                {
                    continue;
                }
                string part = p.Text.Substring(range.First, System.Math.Min(range.Length, p.Text.Length - range.First));
                SizeF size = g.MeasureString(part, font, PointF.Empty, format);
                RectangleF partBounds = new RectangleF(x, p.Bounds.Y, size.Width, p.Bounds.Height);
                if (range.BackBrush != null)
                {
                    g.FillRectangle(range.BackBrush, partBounds);
                }
                g.DrawString(part, font, range.ForeBrush ?? Brushes.Black, partBounds, format);
                x += size.Width;
            }
        }
    }
}
