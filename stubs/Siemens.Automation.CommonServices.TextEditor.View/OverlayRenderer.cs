// Stands in for the host framework's renderer of the text view's overlays (OverlayBase.Renderer): fills, frames, icons
// and text drawn on the overlay's graphics.
using System.Collections.Generic;
using System.Drawing;
using Siemens.Automation.UI.Win32;

namespace Siemens.Automation.CommonServices.TextEditor.View
{
    public class OverlayRenderer
    {
        public void FillRectangle(Graphics grfx, Color color, Rectangle rectangle)
        {
            using (SolidBrush brush = new SolidBrush(color))
            {
                grfx.FillRectangle(brush, rectangle);
            }
        }

        public void FillRectangles(Graphics grfx, Color color, IEnumerable<Rectangle> rectangles)
        {
            foreach (Rectangle rectangle in rectangles)
            {
                FillRectangle(grfx, color, rectangle);
            }
        }

        public void DrawRectangle(Graphics grfx, Color color, Rectangle rectangle)
        {
            using (Pen pen = new Pen(color))
            {
                grfx.DrawRectangle(pen, rectangle);
            }
        }

        public void DrawIcon(Graphics grfx, Icon icon, Rectangle rectangle)
        {
            if (icon != null)
            {
                grfx.DrawIcon(icon, rectangle);
            }
        }

        public void TextOut(Graphics grfx, string text, Font font, Rectangle rectangle, Color color, Gdi32.DrawTextFormatFlags flags)
        {
            using (SolidBrush brush = new SolidBrush(color))
            {
                grfx.DrawString(text ?? string.Empty, font, brush, rectangle);
            }
        }
    }
}
