// Stands in for the DevExpress control library (no registry serves it): the painter of a bar item link: its
// background when highlighted or pressed, glyph, caption and frame, on a bar or as a menu row.
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars.ViewInfo;
namespace DevExpress.XtraBars.Painters
{
    /// <summary>
    /// Draws a link in this stub's own plain GDI+ and ControlPaint style. Draw passes only a
    /// BarLinkViewInfo on to DrawLink and draws nothing for any other view info. DrawLink reads the
    /// paint state once and then runs one of two sequences: for a menu row it draws the highlight,
    /// glyph, caption and menu adornments, and for a link on a bar it draws the background, glyph,
    /// caption and frame.
    /// </summary>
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

        protected Brush CalcLinkHighlightedBrush(BarLinkPaintArgs e, BarLinkState state)
        {
            return CalcLinkHighlightedBrush(e, state, BarLinkParts.Bounds);
        }

        // The glyph in its normal look (the pressed look shifted by a pixel).
        protected virtual void DrawLinkNormalGlyph(BarLinkPaintArgs e, bool pressed)
        {
            Image image = e.LinkInfo.GetLinkImage(BarLinkState.Normal);
            if (image == null) return;
            Rectangle r = e.LinkInfo.GlyphRect.IsEmpty ? e.LinkInfo.Bounds : e.LinkInfo.GlyphRect;
            int shift = pressed ? 1 : 0;
            e.Graphics.DrawImage(image, r.X + (r.Width - image.Width) / 2 + shift, r.Y + (r.Height - image.Height) / 2 + shift, image.Width, image.Height);
        }

        // The frame around the whole link.
        protected virtual void DrawBorder(BarLinkPaintArgs e)
        {
            Rectangle r = e.LinkInfo.Bounds;
            if (r.Width > 0 && r.Height > 0) e.Graphics.DrawRectangle(SystemPens.ControlDark, r.X, r.Y, r.Width - 1, r.Height - 1);
        }

        // Clears the rectangles of the link's parts with the bar's back colour before they are drawn.
        protected virtual void DrawLinkRectangles(BarLinkPaintArgs e)
        {
            Brush back = e.LinkInfo.BarBackBrush ?? DrawParameters.Colors.Brushes(BarColor.BarBackColor);
            foreach (BarLinkParts part in new[] { BarLinkParts.Glyph, BarLinkParts.Caption })
            {
                Rectangle r = e.LinkInfo.Rects[part];
                if (!r.IsEmpty) e.Graphics.FillRectangle(back, r);
            }
        }

        protected virtual void DrawLinkHighlightedBackground(BarLinkPaintArgs e, BarLinkState state)
        {
            e.Graphics.FillRectangle(CalcLinkHighlightedBrush(e, state, BarLinkParts.Select), e.LinkInfo.SelectRect);
        }

        // The shortcut of the link's item, right-aligned in a menu row.
        protected virtual void DrawLinkShortcut(BarLinkPaintArgs e, BarLinkState state)
        {
            BarShortcut itemShortcut = e.LinkInfo.Link == null || e.LinkInfo.Link.Item == null ? null : e.LinkInfo.Link.Item.ItemShortcut;
            string shortcut = itemShortcut == null ? null : itemShortcut.ToString();
            if (string.IsNullOrEmpty(shortcut) || !e.LinkInfo.IsLinkInMenu) return;
            BarColor color = (state & BarLinkState.Disabled) != 0 ? BarColor.LinkDisabledForeColor : BarColor.LinkForeColor;
            using (StringFormat format = new StringFormat(DrawParameters.SingleLineStringFormat) { Alignment = StringAlignment.Far })
            {
                Rectangle r = e.LinkInfo.Bounds;
                r.Width -= 16;
                e.Graphics.DrawString(shortcut, Control.DefaultFont, DrawParameters.Colors.Brushes(color), r, format);
            }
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
