/*
 * Lays out an expander link in menus as a short row that paints only its bounds.
 */
namespace DevExpress.XtraBars.ViewInfo {
	using System.Windows.Forms;
	using System.Drawing;
	using DevExpress.XtraBars;
	using DevExpress.XtraBars.Helpers;
	using DevExpress.XtraBars.Controls;
	using DevExpress.Utils.Drawing;
	using DevExpress.XtraEditors.Registrator;
	using DevExpress.XtraBars.Styles.Registrator;
	using DevExpress.XtraEditors.ViewInfo;
	using DevExpress.XtraEditors.Repository;
	using DevExpress.Utils.DrawEffects;
	using DevExpress.Utils.Base;
	
	public class BarRecentExpanderItemLinkViewInfo : BarLinkViewInfo {
		public BarRecentExpanderItemLinkViewInfo(BarDrawParameters parameters, BarItemLink link) : base(parameters, link) {
		}
		protected override int CalcLinkInMenuHeight(Graphics g, object sourceObject) {
			// Height is twice the arrow width plus 2, so an arrow width of 5 gives 12 pixels.
			return DrawParameters.Constants.BarButtonRealArrowWidth * 2 + 2;
		}
		public override void UpdateLinkInfo(object sourceObject) {
			base.UpdateLinkInfo(sourceObject);
			// Set after the base call so it replaces whatever parts the base chose, leaving only
			// the bounds to draw.
			drawParts = BarLinkParts.Bounds;
		}
	}
}
