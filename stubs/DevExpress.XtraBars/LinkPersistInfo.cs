// Stands in for the DevExpress control library (no registry serves it): the saved state of a link (its
// item, group start and visibility).
namespace DevExpress.XtraBars
{
    public class LinkPersistInfo
    {
        public LinkPersistInfo(BarItemLink link)
        {
            Item = link.Item;
            BeginGroup = link.BeginGroup;
            Visible = link.Visible;
        }

        public LinkPersistInfo(BarItem item, bool beginGroup)
        {
            Item = item;
            BeginGroup = beginGroup;
            Visible = true;
        }

        public BarItem Item { get; }

        public bool BeginGroup { get; set; }

        public bool Visible { get; set; }
    }
}
