// Stands in for the DevExpress control library (no registry serves it): the painter of the small parts of
// bars (borders, separators, arrows, check marks, the frames of highlighted links).
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars.ViewInfo;
namespace DevExpress.XtraBars.Painters
{
    public class PrimitivesPainter
    {
        public PrimitivesPainter(BarManager manager)
        {
            Manager = manager;
        }

        public BarManager Manager { get; }

        // A one-pixel frame in the colour, filled too where asked.
        public virtual void DrawFlatFrame(DrawArgs e, Rectangle r, Color color, bool fill)
        {
            if (r.Width <= 0 || r.Height <= 0) return;
            using (Pen pen = new Pen(color))
            {
                if (fill) using (SolidBrush brush = new SolidBrush(color)) e.Graphics.FillRectangle(brush, r);
                e.Graphics.DrawRectangle(pen, r.X, r.Y, r.Width - 1, r.Height - 1);
            }
        }

        public virtual bool IsExistsLinkImage(BarItemLink link)
        {
            return link != null && link.IsImageExist;
        }

        public virtual void DrawLinkCheckMark(BarLinkPaintArgs e, Rectangle r, BarLinkState state)
        {
            if (r.Width <= 0 || r.Height <= 0) return;
            ControlPaint.DrawMenuGlyph(e.Graphics, r, MenuGlyph.Checkmark, (state & BarLinkState.Disabled) != 0 ? SystemColors.GrayText : SystemColors.MenuText, Color.Transparent);
        }

        // The frame of a highlighted, pressed or checked button; returns 1 when it drew one, else 0.
        public virtual int DrawLinkButtonAdorments(PrimitivesPainter painter, BarLinkPaintArgs e, BarLinkState state)
        {
            if ((state & (BarLinkState.Highlighted | BarLinkState.Pressed | BarLinkState.Checked)) == 0) return 0;
            Rectangle r = e.LinkInfo.Bounds;
            ControlPaint.DrawBorder3D(e.Graphics, r, (state & (BarLinkState.Pressed | BarLinkState.Checked)) != 0 ? Border3DStyle.SunkenOuter : Border3DStyle.RaisedInner);
            return 1;
        }

        // The arrow of a drop-down button in a menu, at the right of the link.
        public virtual void DrawButtonLinkArrowAdormentsInMenu(PrimitivesPainter painter, BarLinkPaintArgs e, BarLinkState state)
        {
            BarItemLink link = e.LinkInfo.Link;
            if (link == null || link.Item == null || link.Item.ButtonStyle != BarButtonStyle.DropDown) return;
            Rectangle r = e.LinkInfo.Bounds;
            DrawArrow(e, CalcLinkForeBrush(e, state), new Point(r.Right - 10, r.Top + (r.Height - 4) / 2), 7, ArrowDirection.Down);
        }

        // A filled triangle as wide as given, pointing the way given, from the point.
        public virtual void DrawArrow(DrawArgs e, Brush brush, Point p, int width, ArrowDirection direction)
        {
            int half = width / 2;
            Point[] points;
            switch (direction)
            {
                case ArrowDirection.Up: points = new[] { new Point(p.X, p.Y + half), new Point(p.X + width, p.Y + half), new Point(p.X + half, p.Y) }; break;
                case ArrowDirection.Left: points = new[] { new Point(p.X + half, p.Y), new Point(p.X + half, p.Y + width), new Point(p.X, p.Y + half) }; break;
                case ArrowDirection.Right: points = new[] { new Point(p.X, p.Y), new Point(p.X, p.Y + width), new Point(p.X + half, p.Y + half) }; break;
                default: points = new[] { new Point(p.X, p.Y), new Point(p.X + width, p.Y), new Point(p.X + half, p.Y + half) }; break;
            }
            e.Graphics.FillPolygon(brush, points);
        }

        // A double chevron (more links than the bar shows), pointing the way given.
        public virtual void DrawMark(DrawArgs e, Pen pen, Point p, int width, ArrowDirection direction)
        {
            int half = System.Math.Max(1, width / 2);
            for (int n = 0; n < 2; n++)
            {
                int o = n * (half + 1);
                if (direction == ArrowDirection.Right || direction == ArrowDirection.Left)
                {
                    int x = p.X + o;
                    int tip = direction == ArrowDirection.Right ? x + half : x;
                    int back = direction == ArrowDirection.Right ? x : x + half;
                    e.Graphics.DrawLine(pen, back, p.Y, tip, p.Y + half);
                    e.Graphics.DrawLine(pen, tip, p.Y + half, back, p.Y + 2 * half);
                }
                else
                {
                    int y = p.Y + o;
                    int tip = direction == ArrowDirection.Down ? y + half : y;
                    int back = direction == ArrowDirection.Down ? y : y + half;
                    e.Graphics.DrawLine(pen, p.X, back, p.X + half, tip);
                    e.Graphics.DrawLine(pen, p.X + half, tip, p.X + 2 * half, back);
                }
            }
        }

        // The colour of a link's text and marks in the state.
        public virtual Brush CalcLinkForeBrush(BarLinkPaintArgs e, BarLinkState state)
        {
            if ((state & BarLinkState.Disabled) != 0) return SystemBrushes.GrayText;
            if ((state & BarLinkState.Highlighted) != 0 && e.LinkInfo.IsLinkInMenu) return SystemBrushes.HighlightText;
            return e.LinkInfo.IsLinkInMenu ? SystemBrushes.MenuText : SystemBrushes.ControlText;
        }

        // Fills a highlighted link and frames it, leaving open the side that touches its popup.
        public virtual void DrawLinkHighLightedBackground(BarLinkPaintArgs e, Rectangle r, BarLinkEmptyBorder emptyBorder, BarLinkState state, Brush brush)
        {
            if (r.Width <= 0 || r.Height <= 0) return;
            e.Graphics.FillRectangle(brush ?? SystemBrushes.Highlight, r);
            DrawLinkHighlightedFrame(e, ref r, emptyBorder);
        }

        // Frames the link but for the open side, and gives back the rectangle inside the frame.
        public virtual void DrawLinkHighlightedFrame(BarLinkPaintArgs e, ref Rectangle r, BarLinkEmptyBorder emptyBorder)
        {
            if (emptyBorder != BarLinkEmptyBorder.All && r.Width > 0 && r.Height > 0)
            {
                Pen pen = SystemPens.Highlight;
                if (emptyBorder != BarLinkEmptyBorder.Up) e.Graphics.DrawLine(pen, r.Left, r.Top, r.Right - 1, r.Top);
                if (emptyBorder != BarLinkEmptyBorder.Down) e.Graphics.DrawLine(pen, r.Left, r.Bottom - 1, r.Right - 1, r.Bottom - 1);
                if (emptyBorder != BarLinkEmptyBorder.Left) e.Graphics.DrawLine(pen, r.Left, r.Top, r.Left, r.Bottom - 1);
                if (emptyBorder != BarLinkEmptyBorder.Right) e.Graphics.DrawLine(pen, r.Right - 1, r.Top, r.Right - 1, r.Bottom - 1);
            }
            r.Inflate(-1, -1);
        }

        // While the bars are customized, the selected link gets a bar at its left where a dragged link
        // would drop.
        public virtual void DrawBarLinkDropMark(BarLinkPaintArgs e, BarLinkViewInfo info)
        {
            BarManager manager = info.Manager;
            if (manager == null || !manager.IsCustomizing || manager.SelectionInfo.CustomizeSelectedLink != info.Link) return;
            Rectangle r = info.Bounds;
            e.Graphics.FillRectangle(SystemBrushes.ControlText, r.Left, r.Top, 2, r.Height);
        }

        // A part of a visual-style class to draw in the rectangle.
        public virtual DevExpress.Utils.WXPaint.WXPPainterArgs CreateArgs(Graphics g, string themeName, Rectangle r, int part, int state)
        {
            return new DevExpress.Utils.WXPaint.WXPPainterArgs(g, themeName, r, part, state);
        }
    }
}
