/*
 * Office 2000 painting of editor links inside bars: the editor is painted by its own painter, then
 * the link selection is drawn over it.
 */
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D; 
using System.Windows.Forms;
using System.Security.Permissions;
namespace DevExpress.XtraBars.Painters {
	using DevExpress.XtraBars;
	using DevExpress.XtraBars.ViewInfo;
	public class BarEditOffice2000LinkPainter : BarEditLinkPainter {
		public BarEditOffice2000LinkPainter(BarManager manager) : base(manager) { }
		protected override void DrawEdit(BarLinkPaintArgs e) {
			BarEditLinkViewInfo li = e.LinkInfo as BarEditLinkViewInfo;
			if(li.EditViewInfo == null) return;
			BarLinkState state = e.LinkInfo.CalcRealPaintState();
			// Forces the hot-track look while the link is pressed or highlighted, so the editor
			// matches the link's state.
			li.EditViewInfo.AlwaysHotTrack = (state == BarLinkState.Pressed || state == BarLinkState.Highlighted);
			Manager.HelperCore.GetLinkEditorPainter(li.EditViewInfo.Persistent).Paint(e.Graphics, li.EditViewInfo);
			Rectangle rect = e.LinkInfo.SelectRect;
			DrawLinkSelection(e, ref rect);
		}
	}
}
