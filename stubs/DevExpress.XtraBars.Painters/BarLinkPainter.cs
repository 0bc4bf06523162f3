// Stands in for the DevExpress control library (no registry serves it): the painter of a bar item link: its
// background when highlighted or pressed, glyph, caption and frame, on a bar or as a menu row.
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars.ViewInfo;
namespace DevExpress.XtraBars.Painters
{
    public class BarLinkPainter : CustomPainter
    {
        public BarLinkPainter(BarManager manager) : base(manager)
        {
        }

        public override void Draw(DrawArgs e, CustomViewInfo info, object sourceInfo)
        {
            BarLinkViewInfo linkInfo = info as BarLinkViewInfo;
            if (linkInfo == null) return;
            DrawLink(new BarLinkPaintArgs(e.Cache, linkInfo, sourceInfo));
        }

        public virtual void DrawLink(BarLinkPaintArgs e)
        {
            BarLinkState state = e.LinkInfo.CalcRealPaintState();
            if (e.LinkInfo.IsLinkInMenu)
            {
                if (IsActive(state)) DrawLinkHighlightedInMenu(e);
                DrawLinkGlyphInMenu(e, state);
                DrawLinkCaption(e, state);
                DrawLinkAdornmentsInMenu(e, state);
                return;
            }
            DrawLinkBackground(e, state);
            DrawLinkGlyph(e, state);
            DrawLinkCaption(e, state);
            DrawLinkAdornments(e, state);
        }

        // Highlighted, pressed and checked links are drawn on a highlight.
        protected static bool IsActive(BarLinkState state)
        {
            return (state & (BarLinkState.Highlighted | BarLinkState.Pressed | BarLinkState.Checked)) != 0;
        }

        // The side of the frame left open (toward an open popup), or None.
        protected virtual BarLinkEmptyBorder CalcEmptyBorder(BarLinkPaintArgs e)
        {
            return BarLinkEmptyBorder.None;
        }

        protected virtual Brush CalcLinkHighlightedBrush(BarLinkPaintArgs e, BarLinkState state, BarLinkParts part)
        {
            BarColor color;
            if ((state & BarLinkState.Checked) != 0)
                color = (state & BarLinkState.Pressed) != 0 ? BarColor.LinkCheckedPressedBackColor : BarColor.LinkCheckedBackColor;
            else
                color = (state & BarLinkState.Pressed) != 0 ? BarColor.LinkPressedBackColor : BarColor.LinkHighlightBackColor;
            return DrawParameters.Colors.Brushes(color);
        }

        protected virtual void DrawLinkBackground(BarLinkPaintArgs e, BarLinkState state)
        {
            if (IsActive(state)) e.Graphics.FillRectangle(CalcLinkHighlightedBrush(e, state, BarLinkParts.Bounds), e.LinkInfo.Bounds);
        }

        protected virtual void DrawLinkHighlightedInMenu(BarLinkPaintArgs e)
        {
            DrawLinkHighlightedBackgroundInMenu(e, e.LinkInfo.CalcRealPaintState());
        }

        protected virtual void DrawLinkHighlightedBackgroundInMenu(BarLinkPaintArgs e, BarLinkState state)
        {
            e.Graphics.FillRectangle(CalcLinkHighlightedBrush(e, state, BarLinkParts.Select), e.LinkInfo.Bounds);
        }

        protected virtual void DrawLinkGlyph(BarLinkPaintArgs e, BarLinkState state)
        {
            Image image = e.LinkInfo.IsDrawPart(BarLinkParts.Glyph) ? e.LinkInfo.GetLinkImage(state) : null;
            if (image == null) return;
            Rectangle r = e.LinkInfo.Bounds;
            e.Graphics.DrawImage(image, r.X + 2, r.Y + (r.Height - image.Height) / 2, image.Width, image.Height);
        }

        // In a menu the glyph stands in the glyph column at the left of the row.
        protected virtual void DrawLinkGlyphInMenu(BarLinkPaintArgs e, BarLinkState state)
        {
            DrawLinkGlyph(e, state);
        }

        protected virtual void DrawLinkCaption(BarLinkPaintArgs e, BarLinkState state)
        {
            if (!e.LinkInfo.IsDrawPart(BarLinkParts.Caption)) return;
            Rectangle r = e.LinkInfo.Bounds;
            int glyph = e.LinkInfo.IsDrawPart(BarLinkParts.Glyph) || e.LinkInfo.IsLinkInMenu ? e.LinkInfo.GlyphSize.Width + 6 : 2;
            Rectangle text = new Rectangle(r.X + glyph, r.Y, r.Width - glyph - 2, r.Height);
            BarColor color = (state & BarLinkState.Disabled) != 0 ? BarColor.LinkDisabledForeColor : BarColor.LinkForeColor;
            e.Graphics.DrawString(e.LinkInfo.Link.Caption, Control.DefaultFont, DrawParameters.Colors.Brushes(color), text, DrawParameters.SingleLineStringFormat);
        }

        // The frame of a highlighted (raised) or pressed (sunken) link, open on its empty side.
        protected virtual void DrawLinkAdornments(BarLinkPaintArgs e, BarLinkState state)
        {
            if (!IsActive(state)) return;
            Border3DSide sides = Border3DSide.All;
            switch (CalcEmptyBorder(e))
            {
                case BarLinkEmptyBorder.Up: sides &= ~Border3DSide.Top; break;
                case BarLinkEmptyBorder.Down: sides &= ~Border3DSide.Bottom; break;
                case BarLinkEmptyBorder.Left: sides &= ~Border3DSide.Left; break;
                case BarLinkEmptyBorder.Right: sides &= ~Border3DSide.Right; break;
            }
            bool down = (state & (BarLinkState.Pressed | BarLinkState.Checked)) != 0;
            ControlPaint.DrawBorder3D(e.Graphics, e.LinkInfo.Bounds, down ? Border3DStyle.SunkenOuter : Border3DStyle.RaisedInner, sides);
        }

        protected virtual void DrawLinkAdornmentsInMenu(BarLinkPaintArgs e, BarLinkState state)
        {
        }

        // The focus frame of a link selected in customization.
        protected virtual void DrawLinkSelection(BarLinkPaintArgs e, ref Rectangle selectRect)
        {
            if (selectRect.IsEmpty || !e.LinkInfo.IsDrawPart(BarLinkParts.Select)) return;
            ControlPaint.DrawFocusRectangle(e.Graphics, selectRect);
        }
    }
}
