/*
 * Draws a cell's text, read by ReadCellDataToString and passed through GetCellString, centred
 * vertically in the usable area with anti-aliased rendering. Subclasses such as ComboBoxPainter
 * change only how the text is read.
 */
using System.Drawing;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Plugins
{
    public class StringCellPainter : CellPainter
    {
        public StringCellPainter()
        {

        }

        public override Graphics OnPaint(object sender, CellPaintEventArgs e)
        {
            Graphics g = base.OnPaint(sender, e);

            string cellText = GetCellString(g, ReadCellDataToString());

            // Sets the shared StringFormat to centre lines vertically on every paint and leaves
            // the horizontal alignment as configured.
            StringFormat.LineAlignment = StringAlignment.Center;

            Cell.CellStyles cellstyle = AssociatedCell.CellStyle;

            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;

            // A new brush is created on every paint and disposed after drawing.
            using (SolidBrush brush = new SolidBrush(ForeColor))
            {
                // The layout rectangle starts at (0,0) and takes only the usable area's size, not
                // its X and Y.
                g.DrawString(cellText, Font, brush, new Rectangle(0, 0, UsableRectangle.Width, UsableRectangle.Height),
                StringFormat);
            }

            return g;
        }

        public override string ToString()
        {
            if (AssociatedGrid == null)
            {
                return "There is no Control instance";
            }
            return AssociatedGrid.ToString();
        }
    }
}
