// Stands in for the DevExpress control library (no registry serves it): a bar control that shows links.
namespace DevExpress.XtraBars.Controls
{
    public class CustomLinksControl : CustomControl
    {
        public CustomLinksControl(BarManager manager, BarItemLinks links) : base(manager)
        {
            Links = links ?? new BarItemLinks();
        }

        public BarItemLinks Links { get; }

        // The state links are drawn in when nothing else applies.
        public BarLinkState DefaultLinkState { get; set; }
    }
}
