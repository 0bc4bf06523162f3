/*
 * Paints links of container items, which open a sub-control popup, both on bars and in menus.
 * CalcEmptyBorder compares the popup owner rectangle with the popup form bounds to find the edge
 * the link shares with its open popup, so that edge can be left open. CalcLinkHighlightedBrush
 * switches to the bar background while the popup is open. The two adornment methods draw a
 * centered open arrow, which points down on bars (left when rotated vertically) and right in
 * menus.
 */
using DevExpress.XtraBars.ViewInfo;
using System.Drawing;

namespace DevExpress.XtraBars.Painters {
    public class BarCustomContainerLinkPainter : BarLinkPainter {
        public BarCustomContainerLinkPainter(BarManager manager) : base(manager) { }
        /// <summary>
        /// Side cases need both tops aligned; vertical cases need only the touching edges. Example:
        /// owner Right 100, form Left 100, both Top 20 gives Right. If no edge matches, or no
        /// sub-control exists, the result is None.
        /// </summary>
        protected override BarLinkEmptyBorder CalcEmptyBorder(BarLinkPaintArgs e) {
            BarCustomContainerItemLink link = e.LinkInfo.Link as BarCustomContainerItemLink;
            // Menu links never get an open edge, whatever the popup position.
            if(e.LinkInfo.IsLinkInMenu) return BarLinkEmptyBorder.None;
            if(link.SubControl != null) {
                Rectangle r1 = link.SubControl.PopupOwnerRectangle;
                Rectangle r2 = link.SubControl.Form.Bounds;
                if(r1.Right == r2.Left && r1.Top == r2.Top) return BarLinkEmptyBorder.Right;
                if(r1.Left == r2.Right && r1.Top == r2.Top) return BarLinkEmptyBorder.Left;
                if(link.SubControl.PopupOwnerRectangle.Bottom == link.SubControl.Form.Top)
                    return BarLinkEmptyBorder.Down;
                if(link.SubControl.PopupOwnerRectangle.Top == link.SubControl.Form.Bottom)
                    return BarLinkEmptyBorder.Up;
            }
            return BarLinkEmptyBorder.None;
        }
        /// <summary>
        /// Only an opened bar link that can be drawn highlighted takes the bar background, so it
        /// blends with the popup. Every other case downgrades Pressed to Highlighted and uses the
        /// base brush.
        /// </summary>
        protected override Brush CalcLinkHighlightedBrush(BarLinkPaintArgs e, BarLinkState state, BarLinkParts part) {
            BarCustomContainerItemLink link = e.LinkInfo.Link as BarCustomContainerItemLink;
            if(e.LinkInfo.IsLinkInMenu || !link.Opened || 
                !e.LinkInfo.CanDrawAs(BarLinkState.Highlighted)) {
                if(state == BarLinkState.Pressed) state = BarLinkState.Highlighted;
                return base.CalcLinkHighlightedBrush(e, state, part);
            }
            // Links not placed on a bar fall back to the BarBackColor brush from the draw
            // parameters.
            Brush back = e.LinkInfo.Link.Bar == null ? e.LinkInfo.DrawParameters.Colors.Brushes(BarColor.BarBackColor) : e.LinkInfo.Link.Bar.RealBackBrush;
            return back;
        }
        protected override void DrawLinkAdornments(BarLinkPaintArgs e, BarLinkState drawState) {
            base.DrawLinkAdornments(e, drawState);
            if(!e.LinkInfo.IsDrawPart(BarLinkParts.OpenArrow)) return;
            Rectangle r = e.LinkInfo.Rects[BarLinkParts.OpenArrow];
            if(r.IsEmpty) return;
            Rectangle markRect = r;
            // Only the location and width reach DrawArrow. Half the spare space is added on each
            // axis with integer division, for example r width 12 and arrow width 5 give X += 3.
            markRect.Width = DrawParameters.Constants.BarButtonRealArrowWidth;
            markRect.Y += (r.Height - DrawParameters.Constants.BarButtonRealArrowWidth) / 2;
            markRect.X += (r.Width - DrawParameters.Constants.BarButtonRealArrowWidth) / 2;
            PPainter.DrawArrow(e, PPainter.CalcLinkForeBrush(e, drawState), markRect.Location, markRect.Width,
                e.LinkInfo.IsDrawVerticalRotated ? System.Windows.Forms.ArrowDirection.Left : System.Windows.Forms.ArrowDirection.Down);
        }
        /// <summary>
        /// Menu version of the arrow: it uses SubMenuRealArrowWidth, is centered the same way and
        /// always points right.
        /// </summary>
        protected override void DrawLinkAdornmentsInMenu(BarLinkPaintArgs e, BarLinkState drawState) {
            base.DrawLinkAdornmentsInMenu(e, drawState);
            if(!e.LinkInfo.IsDrawPart(BarLinkParts.OpenArrow)) return;
            Rectangle r = e.LinkInfo.Rects[BarLinkParts.OpenArrow];
            if(r.IsEmpty) return;
            Rectangle markRect = r;
            markRect.Width = DrawParameters.Constants.SubMenuRealArrowWidth;
            markRect.Y += (r.Height - DrawParameters.Constants.SubMenuRealArrowWidth) / 2;
            markRect.X += (r.Width - DrawParameters.Constants.SubMenuRealArrowWidth) / 2;
            PPainter.DrawArrow(e, PPainter.CalcLinkForeBrush(e, drawState), markRect.Location, markRect.Width, System.Windows.Forms.ArrowDirection.Right);
        }
    }
}
