// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.StringCellPainter: paints a
// cell's value as text.
using System.Drawing;

namespace Siemens.Automation.UI.Controls.Grid
{
    /// <summary>
    /// Draws the cell's text, setting CellTip when it is wider than the cell.
    /// </summary>
    public class StringCellPainter : CellPainter
    {
        protected override void DrawCenterArea()
        {
            base.DrawCenterArea();
            string text = AssociatedCell?.CellData?.Content?.ReadValue()?.ToString() ?? string.Empty;
            var format = new StringFormat { Alignment = TextAlignment == Alignment.Left ? StringAlignment.Near : TextAlignment == Alignment.Right ? StringAlignment.Far : StringAlignment.Center };
            using (var brush = new SolidBrush(ForeColor))
                Graphics.DrawString(text, SystemFonts.DefaultFont, brush, Bounds, format);
            CellTip = Graphics.MeasureString(text, SystemFonts.DefaultFont).Width > Bounds.Width;
        }
    }
}
