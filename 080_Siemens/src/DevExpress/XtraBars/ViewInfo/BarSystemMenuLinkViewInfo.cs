/*
 * Shows a system menu container link whose state is always computed as normal and which never uses
 * the lighter drawing effect.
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
	
	public class BarSystemMenuLinkViewInfo : BarCustomContainerLinkViewInfo {
		public BarSystemMenuLinkViewInfo(BarDrawParameters parameters, BarItemLink link) : base(parameters, link) { }
		public virtual new DevExpress.XtraBars.InternalItems.BarSystemMenuItemLink Link { get { return base.Link as DevExpress.XtraBars.InternalItems.BarSystemMenuItemLink; } }
		/// <summary>
		/// Always Normal, so highlighted and pressed states are never computed for this link.
		/// </summary>
		protected override BarLinkState CalcLinkState() { return BarLinkState.Normal; }
		public override bool AllowDrawLighter { get { return false; } }
	}
}
