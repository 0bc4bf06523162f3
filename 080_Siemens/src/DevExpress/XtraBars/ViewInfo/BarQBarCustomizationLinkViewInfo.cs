/*
 * Lays out the quick customization button. The open arrow is always drawn and covers the whole
 * select rectangle in both orientations, replacing the base arrow strip. Its width on a horizontal
 * bar, or its height on a vertical one, is fixed to BarQuickButtonWidth. DrawExpandMark is only
 * stored here for other code to set and read.
 */
using System.Drawing;
namespace DevExpress.XtraBars.ViewInfo {
	public class BarQBarCustomizationLinkViewInfo : BarCustomContainerLinkViewInfo {
		bool drawExpandMark;
		public BarQBarCustomizationLinkViewInfo(BarDrawParameters parameters, BarItemLink link) : base(parameters, link) {
			drawExpandMark = false;
		}
		public virtual bool DrawExpandMark { get { return drawExpandMark; } set { drawExpandMark = value; } }
		public override void UpdateLinkInfo(object sourceObject) {
			base.UpdateLinkInfo(sourceObject);
			drawParts |= BarLinkParts.OpenArrow;
		}
		protected override void CalcHorizontalViewInfo(Graphics g, object sourceObject, Rectangle r) {
			base.CalcHorizontalViewInfo(g, sourceObject, r);
			Rectangle rect = Rects[BarLinkParts.Select];
			Rects[BarLinkParts.OpenArrow] = rect;
		}
		protected override void CalcVerticalViewInfo(Graphics g, object sourceObject, Rectangle r) {
			base.CalcVerticalViewInfo(g, sourceObject, r);
			Rectangle rect = Rects[BarLinkParts.Select];
			Rects[BarLinkParts.OpenArrow] = rect;
		}
		protected override Size CalcLinkHorizontalSize(Graphics g, object sourceObject) {
			Size res = base.CalcLinkHorizontalSize(g, sourceObject);
			res.Width = DrawParameters.Constants.BarQuickButtonWidth;
			return res;
		}
		protected override Size CalcLinkVerticalSize(Graphics g, object sourceObject) {
			// Vertical size is 4 wide and BarQuickButtonWidth high, ignoring the base measurement.
			return new Size(4, 0) { Height = DrawParameters.Constants.BarQuickButtonWidth };
		}
	}
}
