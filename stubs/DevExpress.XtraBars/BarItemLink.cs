// Stands in for the DevExpress control library (no registry serves it): one appearance of a bar item in a
// bar or menu.
namespace DevExpress.XtraBars
{
    public class BarItemLink
    {
        public BarItemLink(BarItemLinks links, BarItem item, object linkedObject)
        {
            Links = links;
            Item = item;
            LinkedObject = linkedObject;
        }

        public BarItem Item { get; }

        // The collection the link stands in.
        public BarItemLinks Links { get; }

        // The bar, menu or container item that holds the link.
        public object LinkedObject { get; }

        public BarManager Manager
        {
            get { return Item == null ? null : Item.Manager; }
        }

        public bool BeginGroup { get; set; }

        public bool Visible { get; set; } = true;

        public virtual string Caption
        {
            get { return Item == null ? null : Item.Caption; }
        }

        public virtual void AssignCore(LinkPersistInfo info)
        {
            if (info != null)
            {
                BeginGroup = info.BeginGroup;
                Visible = info.Visible;
            }
        }
    }
}
