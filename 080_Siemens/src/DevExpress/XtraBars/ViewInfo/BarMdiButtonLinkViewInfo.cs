/*
 * Lays out and paints an MDI button link as a large button, with the lighter drawing effect turned
 * off.
 */
namespace DevExpress.XtraBars.ViewInfo {
	using System.Windows.Forms;
	using DevExpress.XtraBars;
	using DevExpress.XtraBars.Helpers;
	using DevExpress.XtraBars.Controls;
	using DevExpress.Utils.Drawing;
	using DevExpress.XtraEditors.Registrator;
	using DevExpress.XtraBars.Styles.Registrator;
	using DevExpress.XtraEditors.ViewInfo;
	using DevExpress.XtraEditors.Repository;
	using DevExpress.Utils.DrawEffects;
	
	public class BarMdiButtonLinkViewInfo : BarLargeButtonLinkViewInfo {
		/// <summary>
		/// Returns null when the base link is not an MDI button link, because the as cast does not
		/// throw.
		/// </summary>
		public virtual new DevExpress.XtraBars.InternalItems.BarMdiButtonItemLink Link { get { return base.Link as DevExpress.XtraBars.InternalItems.BarMdiButtonItemLink; } }
		public BarMdiButtonLinkViewInfo(BarDrawParameters parameters, BarItemLink link) : base(parameters, link) { }
		public override bool AllowDrawLighter { get { return false; } }
	}
}
