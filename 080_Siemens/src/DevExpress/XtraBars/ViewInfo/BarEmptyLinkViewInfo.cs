/*
 * Lays out a placeholder link with a fixed 20 by 20 size in both orientations. Its state is always
 * Normal, so it never draws as highlighted or pressed.
 */
using System.Drawing;
using System.Windows.Forms;
namespace DevExpress.XtraBars.ViewInfo {
	public class BarEmptyLinkViewInfo : BarLinkViewInfo {
		public BarEmptyLinkViewInfo(BarDrawParameters parameters, BarItemLink link) : base(parameters, link) { }
		protected override Size CalcLinkHorizontalSize(Graphics g, object sourceObject) {
			return new Size(20, 20);
		}
		protected override Size CalcLinkVerticalSize(Graphics g, object sourceObject) {
			return new Size(20, 20);
		}
		protected override BarLinkState CalcLinkState() {
			return BarLinkState.Normal;
		}
	}
}
