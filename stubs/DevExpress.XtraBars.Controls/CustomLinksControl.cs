// Stands in for the DevExpress control library (no registry serves it): a bar control that shows links.
namespace DevExpress.XtraBars.Controls
{
    public class CustomLinksControl : CustomControl
    {
        private LinksNavigation navigator;

        public CustomLinksControl(BarManager manager, BarItemLinks links) : base(manager)
        {
            Links = links ?? new BarItemLinks();
        }

        public BarItemLinks Links { get; }

        // Whether links whose items spring (e.g. status bar texts) share out the control's free width.
        public virtual bool IsCanSpringLinks
        {
            get { return false; }
        }

        // How the keyboard moves between the links; the kinds of control bring their own.
        protected LinksNavigation Navigator
        {
            get { return navigator ?? (navigator = CreateLinksNavigator()); }
        }

        protected virtual LinksNavigation CreateLinksNavigator()
        {
            return new LinksNavigation(this);
        }

        // The state links are drawn in when nothing else applies.
        public BarLinkState DefaultLinkState { get; set; }
    }
}
