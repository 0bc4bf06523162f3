// Stand-in for the host framework: Siemens.Automation.UI.Controls.Grid.HyperLinkCellPainter, paints a cell's value as
// a link (in the painter's font and colour).
using System.Drawing;

namespace Siemens.Automation.UI.Controls.Grid
{
    public class HyperLinkCellPainter : StringCellPainter
    {
        protected override void DrawCenterArea()
        {
            using (var back = new SolidBrush(BackColor))
                Graphics.FillRectangle(back, Bounds);
            string text = AssociatedCell?.CellData?.Content?.ReadValue()?.ToString() ?? string.Empty;
            Font font = Font ?? SystemFonts.DefaultFont;
            using (var brush = new SolidBrush(ForeColor))
                Graphics.DrawString(text, font, brush, Bounds);
            CellTip = Graphics.MeasureString(text, font).Width > Bounds.Width;
        }
    }
}
