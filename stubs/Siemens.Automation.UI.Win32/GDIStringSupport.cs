// Stands in for the host framework's Siemens.Automation.UI.Win32 class GDIStringSupport, as the PLC languages name it:
// measures and draws strings on a Graphics (here with GDI+: MeasureString and DrawString).
using System.Drawing;

namespace Siemens.Automation.UI.Win32
{
    public class GDIStringSupport : Siemens.Automation.UI.Controls.IStringSupport
    {
        /// <summary>The size of the text on one line.</summary>
        public virtual SizeF Measure(Graphics grfx, string text, Font font)
        {
            return grfx.MeasureString(text, font);
        }

        /// <summary>The flags of Win32 text drawing that give the string format's alignment, wrapping, trimming and hot-key prefix.</summary>
        protected static System.Windows.Forms.TextFormatFlags GetBaseTextFormatFlags(StringFormat format, System.Windows.Forms.TextFormatFlags flags)
        {
            if (format.Alignment == StringAlignment.Center)
                flags |= System.Windows.Forms.TextFormatFlags.HorizontalCenter;
            else if (format.Alignment == StringAlignment.Far)
                flags |= System.Windows.Forms.TextFormatFlags.Right;
            if (format.LineAlignment == StringAlignment.Center)
                flags |= System.Windows.Forms.TextFormatFlags.VerticalCenter;
            else if (format.LineAlignment == StringAlignment.Far)
                flags |= System.Windows.Forms.TextFormatFlags.Bottom;
            flags |= (format.FormatFlags & StringFormatFlags.NoWrap) != 0 ? System.Windows.Forms.TextFormatFlags.SingleLine : System.Windows.Forms.TextFormatFlags.WordBreak;
            if (format.Trimming == StringTrimming.EllipsisCharacter || format.Trimming == StringTrimming.EllipsisWord)
                flags |= System.Windows.Forms.TextFormatFlags.EndEllipsis;
            else if (format.Trimming == StringTrimming.EllipsisPath)
                flags |= System.Windows.Forms.TextFormatFlags.PathEllipsis;
            if (format.HotkeyPrefix == System.Drawing.Text.HotkeyPrefix.None)
                flags |= System.Windows.Forms.TextFormatFlags.NoPrefix;
            return flags;
        }

        public virtual SizeF Measure(Graphics grfx, string text, Font font, int width, StringFormat format)
        {
            return grfx.MeasureString(text, font, width, format);
        }

        public virtual SizeF Measure(Graphics grfx, string text, Font font, SizeF layoutArea, StringFormat format)
        {
            return grfx.MeasureString(text, font, layoutArea, format);
        }

        public virtual SizeF Measure(Graphics grfx, string text, Font font, Size layoutArea, StringFormat format)
        {
            return grfx.MeasureString(text, font, layoutArea, format);
        }

        public virtual SizeF Measure(Graphics grfx, string text, Font font, SizeF layoutArea, StringFormat format, out int linesFilled)
        {
            int charactersFitted;
            return grfx.MeasureString(text, font, layoutArea, format, out charactersFitted, out linesFilled);
        }

        public virtual void Draw(Graphics grfx, string text, Font font, Brush brush, PointF point)
        {
            grfx.DrawString(text, font, brush, point);
        }

        public virtual void Draw(Graphics grfx, string text, Font font, Brush brush, RectangleF layoutRectangle)
        {
            grfx.DrawString(text, font, brush, layoutRectangle);
        }

        public virtual void Draw(Graphics grfx, string text, Font font, Brush brush, PointF point, StringFormat format)
        {
            grfx.DrawString(text, font, brush, point, format);
        }

        public virtual void Draw(Graphics grfx, string text, Font font, Brush brush, RectangleF layoutRectangle, StringFormat format)
        {
            grfx.DrawString(text, font, brush, layoutRectangle, format);
        }

        public virtual void Draw(Graphics grfx, string text, Font font, Brush brush, float x, float y)
        {
            grfx.DrawString(text, font, brush, x, y);
        }

        public virtual void Draw(Graphics grfx, string text, Font font, Brush brush, float x, float y, StringFormat format)
        {
            grfx.DrawString(text, font, brush, x, y, format);
        }
    }
}
