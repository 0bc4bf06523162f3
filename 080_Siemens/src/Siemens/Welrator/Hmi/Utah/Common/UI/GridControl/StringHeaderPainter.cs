/*
 * Paints a header cell's text over whatever the base header painter has already drawn, as a single
 * line that is left-aligned and vertically centered.
 */
using System.Drawing;
using Siemens.Welrator.Hmi.Utah.Common.UI;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl
{
	/// <summary>
	/// Special painter which cares of painting different grid headers
	/// </summary>
	public class StringHeaderPainter : HeaderPainter
	{
        /// <summary>
        /// Creates instance of the <see cref="StringHeaderPainter"/> class.
        /// </summary>
        public StringHeaderPainter()
        {
            // Near alignment with NoWrap and no trimming keeps long header text on one line,
            // rather than wrapping it or shortening it with an ellipsis.
            StringFormat.Alignment = StringAlignment.Near;
            StringFormat.LineAlignment = StringAlignment.Center;
            StringFormat.FormatFlags |= StringFormatFlags.NoWrap;
            StringFormat.Trimming = StringTrimming.None;
        }

        public override Graphics OnPaint(object sender, CellPaintEventArgs e)
		{
			Graphics g = base.OnPaint( sender, e );

            // The cell's own painter turns the stored data into the display string and supplies
            // the text colour, and the brush is disposed after the single draw.
            string text = base.AssociatedCell.Painter.GetCellString(g, ReadCellDataToString());
            using (System.Drawing.Brush textBrush =
                new System.Drawing.SolidBrush(AssociatedCell.Painter.ForeColor))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

                // The layout rectangle starts at the origin with the usable area's size, not its
                // offset.
                g.DrawString(text, base.Font, textBrush, new Rectangle(0, 0, UsableRectangle.Width, UsableRectangle.Height), StringFormat);		// paint it
            }

			return g;
		}
    }
}
