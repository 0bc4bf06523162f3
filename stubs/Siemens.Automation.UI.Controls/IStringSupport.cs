// Stands in for the host framework's Siemens.Automation.UI.Controls interface IStringSupport: measures and
// draws text on a graphics surface (GDI and scaled GDI variants implement it).
using System.Drawing;

namespace Siemens.Automation.UI.Controls
{
    public interface IStringSupport
    {
        SizeF Measure(Graphics grfx, string text, Font font, int width, StringFormat format);

        SizeF Measure(Graphics grfx, string text, Font font, SizeF layoutArea, StringFormat format);

        SizeF Measure(Graphics grfx, string text, Font font, Size layoutArea, StringFormat format);

        SizeF Measure(Graphics grfx, string text, Font font, SizeF layoutArea, StringFormat format, out int linesFilled);

        void Draw(Graphics grfx, string text, Font font, Brush brush, PointF point);

        void Draw(Graphics grfx, string text, Font font, Brush brush, RectangleF layoutRectangle);

        void Draw(Graphics grfx, string text, Font font, Brush brush, PointF point, StringFormat format);

        void Draw(Graphics grfx, string text, Font font, Brush brush, RectangleF layoutRectangle, StringFormat format);

        void Draw(Graphics grfx, string text, Font font, Brush brush, float x, float y);

        void Draw(Graphics grfx, string text, Font font, Brush brush, float x, float y, StringFormat format);
    }
}
