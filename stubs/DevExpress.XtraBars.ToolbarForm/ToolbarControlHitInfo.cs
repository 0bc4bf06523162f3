// Stands in for the DevExpress control library (no registry serves it): what lies at a point of a toolbar
// form's title bar.
namespace DevExpress.XtraBars.ToolbarForm
{
    public class ToolbarControlHitInfo
    {
        public ToolbarControlHitInfo(BarItemLink itemLink)
        {
            ItemLink = itemLink;
        }

        // The link at the point, or null.
        public BarItemLink ItemLink { get; }
    }
}
