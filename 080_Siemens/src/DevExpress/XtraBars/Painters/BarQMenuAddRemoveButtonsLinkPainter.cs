/*
 * Paints the add/remove-buttons link of a menu as a container link. Its open edge and highlight
 * depend on whether its popup is opened, and it has its own highlighted-in-menu drawing sequence.
 */
using System.Drawing;
using DevExpress.XtraBars.ViewInfo;

namespace DevExpress.XtraBars.Painters {
    public class BarQMenuAddRemoveButtonsLinkPainter : BarCustomContainerLinkPainter {
        public BarQMenuAddRemoveButtonsLinkPainter(BarManager manager) : base(manager) { }
        /// <summary>
        /// Unlike the base, this also applies inside menus. When a sub-control exists but no edge
        /// is shared, it returns All, and None is returned only when there is no sub-control.
        /// </summary>
        protected override BarLinkEmptyBorder CalcEmptyBorder(BarLinkPaintArgs e) {
            BarCustomContainerItemLink link = e.LinkInfo.Link as BarCustomContainerItemLink;
            if(link.SubControl != null) {
                Rectangle r1 = link.SubControl.PopupOwnerRectangle;
                Rectangle r2 = link.SubControl.Form.Bounds;
                if(r1.Right == r2.Left && r1.Top == r2.Top) return BarLinkEmptyBorder.Right;
                if(r1.Left == r2.Right && r1.Top == r2.Top) return BarLinkEmptyBorder.Left;
                if(link.SubControl.PopupOwnerRectangle.Bottom == link.SubControl.Form.Top)
                    return BarLinkEmptyBorder.Down;
                if(link.SubControl.PopupOwnerRectangle.Top == link.SubControl.Form.Bottom)
                    return BarLinkEmptyBorder.Up;
                return BarLinkEmptyBorder.All;
            }
            return BarLinkEmptyBorder.None;
        }
        protected override Brush CalcLinkHighlightedBrush(BarLinkPaintArgs e, BarLinkState state, BarLinkParts part) {
            // While the popup is opened, the SubMenuGlyphBackColor brush is used for every state
            // and part.
            if((e.LinkInfo.Link as BarCustomContainerItemLink).Opened) {
                return DrawParameters.Colors.Brushes(BarColor.SubMenuGlyphBackColor);
            }
            return base.CalcLinkHighlightedBrush(e, state, part);
        }
        /// <summary>
        /// Fixed order: border, link rectangles, background, glyph, caption, shortcut, adornments,
        /// and the drop mark last so it appears on top.
        /// </summary>
        protected override void DrawLinkHighlightedInMenu(BarLinkPaintArgs e) {
            BarCustomContainerItemLink link = e.LinkInfo.Link as BarCustomContainerItemLink;
            DrawBorder(e);
            DrawLinkRectangles(e);
            Rectangle selectRect = e.LinkInfo.SelectRect;
            if(e.LinkInfo.AllowDrawBackground) {
                // Opened links use the standard highlighted background. Closed ones fill the
                // select rectangle using the computed open edge and the highlighted brush.
                if(link.Opened) {
                    DrawLinkHighlightedBackground(e, BarLinkState.Highlighted);
                }
                else {
                    PPainter.DrawLinkHighLightedBackground(e, selectRect, CalcEmptyBorder(e), e.LinkInfo.CalcRealPaintState(), 
                        CalcLinkHighlightedBrush(e, BarLinkState.Highlighted));
                }
            }
            DrawLinkGlyphInMenu(e, BarLinkState.Highlighted);
            DrawLinkCaption(e, BarLinkState.Highlighted);
            DrawLinkShortcut(e, BarLinkState.Highlighted);
            DrawLinkAdornmentsInMenu(e, BarLinkState.Highlighted);
            PPainter.DrawBarLinkDropMark(e, e.LinkInfo);     
        }
    }
}
