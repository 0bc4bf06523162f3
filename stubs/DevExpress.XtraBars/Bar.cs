// Stands in for the DevExpress control library (no registry serves it): a toolbar or menu bar of a bar
// manager, holding links to the manager's items.
using System;
using System.ComponentModel;
namespace DevExpress.XtraBars
{
    public class Bar : Component
    {
        private readonly BarItemLinkCollection itemLinks;
        private BarManager manager;
        private bool visible = true;

        public Bar()
        {
        }

        public Bar(BarManager manager)
        {
            Manager = manager;
        }

        public event EventHandler VisibleChanged;

        public virtual BarManager Manager
        {
            get { return manager; }
            set
            {
                if (manager == value)
                {
                    return;
                }
                if (manager != null)
                {
                    manager.Bars.Remove(this);
                }
                manager = value;
                if (manager != null)
                {
                    manager.Bars.Add(this);
                }
            }
        }

        public string BarName { get; set; }

        public string Text { get; set; }

        public BarItemLinkCollection ItemLinks
        {
            get { return itemLinks; }
        }

        public virtual bool Visible
        {
            get { return visible; }
            set
            {
                if (visible == value)
                {
                    return;
                }
                bool prevValue = visible;
                visible = value;
                OnVisibleChanged(prevValue);
            }
        }

        public BarItemLink AddItem(BarItem item)
        {
            BarItemLink link = item.CreateLinkCore(itemLinks, this);
            item.Links.InternalAdd(link);
            itemLinks.Add(link);
            return link;
        }

        public void RemoveLink(BarItemLink link)
        {
            itemLinks.Remove(link);
            if (link.Item != null)
            {
                link.Item.Links.Remove(link);
            }
        }

        protected virtual void OnVisibleChanged(bool prevValue)
        {
            RaiseVisibleChanged();
        }

        protected virtual void RaiseVisibleChanged()
        {
            VisibleChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Manager = null;
            }
            base.Dispose(disposing);
        }
    }
}
