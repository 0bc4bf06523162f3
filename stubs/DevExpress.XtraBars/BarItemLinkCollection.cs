// Stands in for the DevExpress control library (no registry serves it): the links of a bar, menu or item.
namespace DevExpress.XtraBars
{
    public class BarItemLinkCollection : BarItemLinks
    {
        public BarItemLinkCollection()
        {
        }

        public BarItemLinkCollection(object owner)
        {
            Owner = owner;
        }

        // The bar, menu or control the links stand in.
        public object Owner { get; }

        // Shows the item here through a new link, at the end.
        public override BarItemLink Add(BarItem item)
        {
            BarItemLink link = item.CreateLinkCore(this, Owner);
            item.Links.InternalAdd(link);
            Add(link);
            return link;
        }

        // Shows the item through a new link before the given one (at the end if it is not here).
        public BarItemLink Insert(BarItemLink before, BarItem item)
        {
            BarItemLink link = item.CreateLinkCore(this, Owner);
            item.Links.InternalAdd(link);
            int index = before == null ? -1 : IndexOf(before);
            if (index < 0)
            {
                Add(link);
            }
            else
            {
                Insert(index, link);
            }
            return link;
        }
    }
}
