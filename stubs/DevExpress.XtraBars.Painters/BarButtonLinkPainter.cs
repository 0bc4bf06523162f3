// Stands in for the DevExpress control library (no registry serves it): the painter of a button link: its
// highlighted background, its button frame and, in a menu, the arrow of its drop-down.
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars.ViewInfo;
namespace DevExpress.XtraBars.Painters
{
    public class BarButtonLinkPainter : BarLinkPainter
    {
        public BarButtonLinkPainter(BarManager manager) : base(manager)
        {
        }

        protected override void DrawLinkBackground(BarLinkPaintArgs e, BarLinkState state)
        {
            if (IsActive(state)) DrawButtonLinkHighlightedBackground(e, state);
        }

        protected virtual void DrawButtonLinkHighlightedBackground(BarLinkPaintArgs e, BarLinkState state)
        {
            base.DrawLinkBackground(e, state);
        }

        protected override void DrawLinkAdornments(BarLinkPaintArgs e, BarLinkState state)
        {
            DrawLinkButtonAdorments(e, state);
        }

        protected virtual void DrawLinkButtonAdorments(BarLinkPaintArgs e, BarLinkState state)
        {
            base.DrawLinkAdornments(e, state);
        }

        protected override void DrawLinkAdornmentsInMenu(BarLinkPaintArgs e, BarLinkState state)
        {
            base.DrawLinkAdornmentsInMenu(e, state);
            DrawButtonLinkArrowAdormentsInMenu(e, state);
        }

        // A button with a drop-down shows an arrow at the right of its menu row.
        protected virtual void DrawButtonLinkArrowAdormentsInMenu(BarLinkPaintArgs e, BarLinkState state)
        {
            if (!e.LinkInfo.IsDrawPart(BarLinkParts.OpenArrow)) return;
            Rectangle r = e.LinkInfo.Bounds;
            int size = DrawParameters.Constants.SubMenuRealArrowWidth;
            ControlPaint.DrawMenuGlyph(e.Graphics, r.Right - size * 2, r.Y + (r.Height - size) / 2, size, size, MenuGlyph.Arrow);
        }
    }
}
