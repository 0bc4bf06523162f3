/*
 * Draws the open arrow of a bar customization link and, when the view info asks for it, an extra
 * expand mark beside it.
 */
using DevExpress.XtraBars.ViewInfo;
using System.Drawing;

namespace DevExpress.XtraBars.Painters {
    public class BarQBarCustomizationLinkPainter : BarCustomContainerLinkPainter {
        public BarQBarCustomizationLinkPainter(BarManager manager) : base(manager) { }
        /// <summary>
        /// Replaces the inherited adornments completely, because base is not called.
        /// </summary>
        protected override void DrawLinkAdornments(BarLinkPaintArgs e, BarLinkState drawState) {
            if(!e.LinkInfo.IsDrawPart(BarLinkParts.OpenArrow)) return;
            Rectangle r = e.LinkInfo.Rects[BarLinkParts.OpenArrow];
            if(r.IsEmpty) return;
            Rectangle markRect = r, expandRect;
            // In vertical mode the arrow sits 3 px from the left and about centered vertically
            // (minus 1 px), pointing left. The expand mark starts 8 px before the right edge.
            bool isVert = (e.LinkInfo.DrawMode & BarLinkDrawMode.Vertical) != 0;
            bool isExpand = (e.LinkInfo as BarQBarCustomizationLinkViewInfo).DrawExpandMark;
            markRect.Width = DrawParameters.Constants.BarButtonRealArrowWidth;
            if(isVert) {
                markRect.Y += (r.Height - DrawParameters.Constants.BarButtonRealArrowWidth )/ 2 - 1;
                markRect.X += 3;
                expandRect = markRect;
                expandRect.X = r.Right - 8;
            }
            else {
                // In horizontal mode the arrow is centered horizontally and placed 4 px above the
                // bottom. Example: r.Height 20 and arrow width 5 give Y += 11.
                markRect.Y += r.Height - DrawParameters.Constants.BarButtonRealArrowWidth - 4;
                markRect.X += (r.Width - DrawParameters.Constants.BarButtonRealArrowWidth) / 2;
                expandRect = markRect;
                // The expand mark moves 1 px left of the arrow and 4 px below the top of r.
                expandRect.X--;
                expandRect.Y = r.Top + 4;
            }
            PPainter.DrawArrow(e, PPainter.CalcLinkForeBrush(e, drawState), markRect.Location, markRect.Width,
                !isVert ? System.Windows.Forms.ArrowDirection.Down : System.Windows.Forms.ArrowDirection.Left);
            if(isExpand) {
                // The mark uses the arrow width and the ControlText pen. It points down when
                // vertical and right otherwise.
                PPainter.DrawMark(e, SystemPens.ControlText, expandRect.Location, markRect.Width,
                    isVert ? System.Windows.Forms.ArrowDirection.Down : System.Windows.Forms.ArrowDirection.Right);
            }
        }
    }
}
