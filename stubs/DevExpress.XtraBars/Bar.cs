// Stands in for the DevExpress control library (no registry serves it): a toolbar or menu bar of a bar
// manager, holding links to the manager's items.
using System;
using System.ComponentModel;
using DevExpress.Utils.Serializing;
namespace DevExpress.XtraBars
{
    public class Bar : Component
    {
        private readonly BarItemLinkCollection itemLinks;
        private BarManager manager;
        private bool visible = true;

        public Bar()
        {
            itemLinks = new BarItemLinkCollection(this);
        }

        public Bar(BarManager manager) : this()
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

        [XtraSerializableProperty]
        public string BarName { get; set; }

        public BarOptionFlags Options { get; set; }

        public bool IsOption(BarOptionFlags option)
        {
            return (Options & option) != 0;
        }

        [XtraSerializableProperty]
        public string Text { get; set; }

        public BarItemLinkCollection ItemLinks
        {
            get { return itemLinks; }
        }

        [XtraSerializableProperty]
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
            return itemLinks.Add(item);
        }

        public BarItemLink InsertItem(BarItemLink before, BarItem item)
        {
            return itemLinks.Insert(before, item);
        }

        public void ClearLinks()
        {
            foreach (BarItemLink link in new System.Collections.ArrayList(itemLinks))
            {
                RemoveLink(link);
            }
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
