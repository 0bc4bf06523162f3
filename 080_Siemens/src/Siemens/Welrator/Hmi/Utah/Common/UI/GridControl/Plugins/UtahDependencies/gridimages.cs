using System.Drawing;
using System.Drawing.Drawing2D;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Plugins.UtahDependencies
{
    /// <summary>
    /// Summary description for GridImages.
    /// </summary>
    public class GridImages
    {
        //Drawing Triangles
        /// <summary>
        /// Method to draw an triangle shape with the specified parameters.
        /// </summary>
        /// <param name="g">Graphics object</param>
        /// <param name="rect">bounding rectangle of the image to be drawn</param>
        /// <param name="pen">border pen</param>
        /// <param name="state">true if expanded , false if collapsed</param>
        public static void ExpandCollapseImage(Graphics g, Rectangle rect, System.Drawing.Pen pen, bool state)
        {
            // An empty rectangle draws nothing; any other rectangle, even zero-sized at a
            // non-origin, is still filled.
            if (rect == Rectangle.Empty)
                return;

            PointF[] ptsToDraw = new PointF[3];
            ptsToDraw[0] = PointF.Empty;
            ptsToDraw[1] = PointF.Empty;
            ptsToDraw[2] = PointF.Empty;
            // Expanded draws a right-pointing triangle (left edge vertical at mid-width, tip at
            // the right middle); collapsed draws a down-pointing one from the top edge to the
            // centre. For a 10x10 rect at (0,0), expanded gives (5,0),(5,10),(10,5) and collapsed
            // gives (0,0),(10,0),(5,5).
            if (state)
            {
                ptsToDraw[0].X=rect.Left + rect.Width/2f;
                ptsToDraw[0].Y=rect.Top;
                ptsToDraw[1].X=rect.Left + rect.Width/2f;
                ptsToDraw[1].Y=rect.Bottom;
                ptsToDraw[2].X=rect.Right;
                ptsToDraw[2].Y=rect.Top + rect.Height/2f;
            }
            else
            {
                ptsToDraw[0].X=rect.Left;
                ptsToDraw[0].Y=rect.Top;
                ptsToDraw[1].X=rect.Right;
                ptsToDraw[1].Y=rect.Top;
                ptsToDraw[2].X=rect.Left + rect.Width/2f;
                ptsToDraw[2].Y=rect.Top + rect.Height/2f;
            }
            // The caller's smoothing mode is saved and restored so drawing the arrow does not
            // change how later content on the same Graphics is rendered.
            SmoothingMode sm = g.SmoothingMode;
            g.SmoothingMode = SmoothingMode.HighQuality;
            // Only the pen's colour is used; the shape is filled, not outlined.
            using (Brush brush = new SolidBrush(pen.Color))
            {
                g.FillPolygon(brush, ptsToDraw);
            }
            g.SmoothingMode = sm;
        }
        /// <summary>
        /// Private method to draw traingle with windows gdi object
        /// </summary>
        /// <param name="g">Graphics object</param>
        /// <param name="fillColor">color to be filled</param>
        /// <param name="borderColor">border color</param>
        /// <param name="top">top vertex of the triangle</param>
        /// <param name="left">left vertex of the triangle</param>
        /// <param name="right">right vertex of the triangle</param>
        private static void DrawTriangle(Graphics g, Color fillColor, Color borderColor, Point top, Point left, Point right)
        {
            // Unlike ExpandCollapseImage, this leaves the Graphics in AntiAlias mode after it
            // returns.
            g.SmoothingMode = SmoothingMode.AntiAlias;
            Point[] points = new Point[3];
            points[0] = top;
            points[1] = left;
            points[2] = right;
            	
            using (SolidBrush fBrush = new SolidBrush(fillColor))
            using (SolidBrush bBrush = new SolidBrush(borderColor))
            {
                using (Pen bPen = new Pen(bBrush))
                {
                    // Fill before outline so the border is drawn on top and stays visible along
                    // the edges.
                    g.FillPolygon(fBrush, points);
                    g.DrawPolygon(bPen, points);
                }
            }
        }
        /// <summary>
        /// Method to draw sorted results indicating arrow with fill color and border color.
        /// </summary>
        /// <param name="g"> Graphics</param>
        /// <param name="rect"> bounding rectangle of the image</param>
        /// <param name="fillColor">color to be filled</param>
        /// <param name="borderColor">border color</param>
        /// <param name="sortOrder">sort order indicates the position of the arrow to be drawn</param>
        public static void DrawSortedShape(Graphics g, Rectangle rect, Color fillColor, Color borderColor,
            Column.ColumnSortOrder sortOrder)
        {
            // Descending points the tip down (at the bottom middle); every other order, including
            // none, draws an upward-pointing arrow. Integer division puts the tip left of centre
            // on odd widths, e.g. width 9 gives an offset of 4.
            if (sortOrder == Column.ColumnSortOrder.Descending)
            {
                Point pTop = new Point(rect.Left + (rect.Width/2), rect.Bottom);
                Point pLeft = new Point(rect.Left, rect.Top);
                Point pRight = new Point(rect.Right, rect.Top);

                DrawTriangle(g, fillColor, borderColor, pTop, pLeft, pRight);
            }
            else
            {
                Point pTop = new Point(rect.Left + (rect.Width/2), rect.Top);
                Point pLeft = new Point(rect.Left, rect.Bottom);
                Point pRight = new Point(rect.Right, rect.Bottom);
                DrawTriangle(g, fillColor, borderColor, pTop, pLeft, pRight);
            }
        }
    }
}
