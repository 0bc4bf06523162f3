/*
 * Adds nothing to its base, so these links reuse the shared open-arrow layout and state rules.
 */
namespace DevExpress.XtraBars.ViewInfo {
	public class BarLinkContainerLinkViewInfo : BarCustomContainerLinkViewInfo {
		public BarLinkContainerLinkViewInfo(BarDrawParameters parameters, BarItemLink link) : base(parameters, link) { }
	}
}
