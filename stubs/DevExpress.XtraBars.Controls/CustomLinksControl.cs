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

        private BarItemLinks visibleLinks2;
        private BarItemLink emptyLink;

        // The links the control shows, as its last update chose them.
        protected BarItemLinks VisibleLinks2
        {
            get { return visibleLinks2 ?? (visibleLinks2 = new BarItemLinks()); }
        }

        public virtual BarItemLinks ReallyVisibleLinks
        {
            get { return VisibleLinks2; }
        }

        // Adds the visible ones of the links to the list.
        protected void AddVisibleLinks(BarItemLinks target, System.Collections.IEnumerable links)
        {
            if (links == null) return;
            foreach (BarItemLink link in links)
            {
                if (link != null && link.Visible && !target.Contains(link)) target.Add(link);
            }
        }

        // The shown links report this control as where they are shown.
        protected void SetLinksOwner(object owner)
        {
            for (int i = 0; i < VisibleLinks2.Count; i++) VisibleLinks2[i].linkedObject = owner;
        }

        // The grey entry an empty menu shows.
        protected BarItemLink EmptyLink
        {
            get
            {
                if (emptyLink == null)
                {
                    BarStaticItem item = new BarStaticItem();
                    item.Caption = "(Empty)";
                    item.Enabled = false;
                    emptyLink = item.CreateLinkCore(null, this);
                }
                return emptyLink;
            }
        }

        // The back colour the control paints with.
        protected System.Drawing.Color RealBackColor
        {
            get { return BackColor; }
            set { BackColor = value.IsEmpty ? System.Drawing.SystemColors.Control : value; }
        }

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
