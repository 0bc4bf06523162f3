/*
 * Draws a link that hosts an editor. Base link painting runs first, then the editor's view info is
 * painted over it with the painter the manager returns for the editor's persistent settings, and
 * the selection is drawn last so the editor does not cover it.
 */
using DevExpress.XtraBars.ViewInfo;
using System.Drawing;
using DevExpress.Utils.Paint;
using DevExpress.Utils.Drawing;

namespace DevExpress.XtraBars.Painters {
    public class BarEditLinkPainter : BarLinkPainter {
        static XPaint standardPainter = new XPaint();
        public BarEditLinkPainter(BarManager manager) : base(manager) { }
        public override void DrawLink(BarLinkPaintArgs e) {
            base.DrawLink(e);
            DrawEdit(e);
        }
        protected virtual void DrawEdit(BarLinkPaintArgs e) {
            BarEditLinkViewInfo evInfo = e.LinkInfo as BarEditLinkViewInfo;
            // Without editor view info only the base painting remains.
            if(evInfo.EditViewInfo == null) return;
            BarLinkState ds = e.LinkInfo.CalcRealPaintState();
            // Hot tracking is forced while the link is pressed or highlighted, so the editor looks
            // active together with its link.
            evInfo.EditViewInfo.AlwaysHotTrack = ds == BarLinkState.Pressed || ds == BarLinkState.Highlighted;
            Manager.HelperCore.GetLinkEditorPainter(evInfo.EditViewInfo.Persistent).Paint(e.Graphics, evInfo.EditViewInfo);
            // Rectangle is a struct, so the ref call below can change only this local copy and not
            // SelectRect itself.
            Rectangle selectRect = e.LinkInfo.SelectRect;
            DrawLinkSelection(e, ref selectRect);
        }
    }
}
