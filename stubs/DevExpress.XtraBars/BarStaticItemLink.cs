// Stands in for the DevExpress control library (no registry serves it): a link of a static text item.
namespace DevExpress.XtraBars
{
    public class BarStaticItemLink : BarItemLink
    {
        public BarStaticItemLink(BarItemLinks links, BarItem item, object linkedObject) : base(links, item, linkedObject)
        {
        }

        public new BarStaticItem Item
        {
            get { return base.Item as BarStaticItem; }
        }

        public int Width
        {
            get { return base.Item == null ? 0 : base.Item.Width; }
        }

        // The caption the link shows.
        public string DisplayCaption
        {
            get { return Caption; }
        }
    }
}
