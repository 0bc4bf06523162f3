/*
 * Holds a hit test result and its point; Clear resets both, also on construction.
 */
namespace DevExpress.XtraBars.ViewInfo {
	public class LinkHitInfo {
		public System.Drawing.Point Position;
		public LinkHitTest HitTest;
		public LinkHitInfo() {
			Clear();
		}
		public virtual void Clear() {
			HitTest = LinkHitTest.None;
			Position = BarManager.zeroPoint;
		}
	}
}
