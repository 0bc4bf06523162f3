/*
 * Pairs a link's view info with its height. The sub menu view info paints its background with the
 * sub menu control's RealBackBrush.
 */
namespace DevExpress.XtraBars.ViewInfo {
	public class SubMenuLinkInfo {
		public BarLinkViewInfo LinkInfo;
		public int LinkHeight;
		public SubMenuLinkInfo(BarLinkViewInfo li, int height) {
			LinkInfo = li;
			LinkHeight = height;
		}
	}
	public class SubMenuBarControlViewInfo : CustomSubMenuBarControlViewInfo {
		/// <summary>
		/// Null when the base control is not a SubMenuBarControl.
		/// </summary>
		public virtual DevExpress.XtraBars.Controls.SubMenuBarControl BarControl { get { return base.BarControl as DevExpress.XtraBars.Controls.SubMenuBarControl; } }
		public SubMenuBarControlViewInfo(BarDrawParameters parameters, DevExpress.XtraBars.Controls.CustomControl bar) : base(parameters, bar) {
		}
		public override System.Drawing.Brush BackBrush { get { return BarControl.RealBackBrush; } }
	}
}
