// Stands in for the DevExpress control library (no registry serves it): a context menu built from bar item
// links, shown in a popup bar control.
using System;
using System.ComponentModel;
using System.Drawing;
using DevExpress.XtraBars.Controls;
namespace DevExpress.XtraBars
{
    public class PopupMenu : Component
    {
        private readonly BarItemLinkCollection itemLinks;
        private CustomPopupBarControl subControl;
        private int updateCount;

        public PopupMenu()
        {
            itemLinks = new BarItemLinkCollection(this);
        }

        public PopupMenu(BarManager manager) : this()
        {
            Manager = manager;
        }

        public PopupMenu(IContainer container) : this()
        {
            container.Add(this);
        }

        public event EventHandler Popup;

        public event EventHandler CloseUp;

        public virtual BarManager Manager { get; set; }

        public BarItemLinkCollection ItemLinks
        {
            get { return itemLinks; }
        }

        // The control that shows the menu; made on first use.
        public CustomPopupBarControl SubControl
        {
            get { return subControl; }
        }

        public bool Opened
        {
            get { return subControl != null && subControl.IsOpened; }
        }

        public BarItemLink AddItem(BarItem item)
        {
            return itemLinks.Add(item);
        }

        public BarItemLink InsertItem(BarItemLink before, BarItem item)
        {
            return itemLinks.Insert(before, item);
        }

        public void RemoveLink(BarItemLink link)
        {
            itemLinks.Remove(link);
            if (link.Item != null)
            {
                link.Item.Links.Remove(link);
            }
        }

        public void ClearLinks()
        {
            foreach (BarItemLink link in new System.Collections.ArrayList(itemLinks))
            {
                RemoveLink(link);
            }
        }

        public void BeginUpdate()
        {
            updateCount++;
        }

        public void EndUpdate()
        {
            if (updateCount > 0)
            {
                updateCount--;
            }
        }

        public void ShowPopup(Point screenPoint)
        {
            if (subControl == null)
            {
                subControl = CreateSubControl(Manager);
            }
            Popup?.Invoke(this, EventArgs.Empty);
            subControl.ShowPopup(screenPoint);
        }

        public void HidePopup()
        {
            if (Opened)
            {
                subControl.ClosePopup();
                CloseUp?.Invoke(this, EventArgs.Empty);
            }
        }

        protected virtual CustomPopupBarControl CreateSubControl(BarManager manager)
        {
            return new CustomPopupBarControl(manager, itemLinks);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && subControl != null)
            {
                subControl.Dispose();
                subControl = null;
            }
            base.Dispose(disposing);
        }
    }
}
