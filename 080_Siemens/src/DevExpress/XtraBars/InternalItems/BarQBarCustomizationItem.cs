/*
 * Defines a private bar item whose links always paint as caption only, whatever paint style the
 * link itself requests. Because IsPrivateItem is true, it is marked as internal to the bar manager
 * rather than a user item.
 */
using DevExpress.XtraEditors.ViewInfo;
using System.Windows.Forms;
using DevExpress.XtraPrinting;
using DevExpress.XtraBars.Helpers;
using DevExpress.XtraBars.ViewInfo;
using DevExpress.XtraBars.Internal;
using DevExpress.XtraEditors;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraBars.Controls;
namespace DevExpress.XtraBars.InternalItems {
	public class BarQBarCustomizationItem : BarCustomContainerItem {
		internal BarQBarCustomizationItem(BarManager barManager) : base(barManager) {
		}
		protected override BarItemPaintStyle CalcRealPaintStyle(BarItemLink link) {
			return BarItemPaintStyle.Caption;
		}
		protected override bool IsPrivateItem { get { return true; } }
	}
}
