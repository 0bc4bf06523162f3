// Stands in for the DevExpress control library (no registry serves it): a context menu built from bar item
// links, shown in a popup bar control.
using System;
using System.ComponentModel;
using System.Drawing;
using DevExpress.XtraBars.Controls;
namespace DevExpress.XtraBars
{
    public class PopupMenu : Component, PopupControl, BarLinksHolder
    {
        // What opened the menu last (a link or a control), or null.
        public object Activator { get; set; }

        // The width of the strip at the menu's left side (0: none), and its painting.
        public int MenuBarWidth { get; set; }

        public event BarCustomDrawEventHandler PaintMenuBar;

        internal void RaisePaintMenuBarCore(BarCustomDrawEventArgs e)
        {
            PaintMenuBar?.Invoke(this, e);
        }

        // The saved links of the menu, from which its links are built once the layout is read back.
        public LinksInfo LinksPersistInfo { get; set; } = new LinksInfo();

        public void CreateLinksFormLinksInfoCore()
        {
            if (LinksPersistInfo == null || LinksPersistInfo.Count == 0) return;
            ClearLinks();
            foreach (LinkPersistInfo info in LinksPersistInfo)
            {
                if (info.Item != null) ((BarLinksHolder)this).AddItem(info.Item, info);
            }
        }

        BarItemLink BarLinksHolder.AddItem(BarItem item, LinkPersistInfo info)
        {
            BarItemLink link = AddItem(item);
            if (info != null)
            {
                link.BeginGroup = info.BeginGroup;
                link.Visible = info.Visible;
            }
            return link;
        }

        // Starts customizing the manager's bars, this menu among them.
        public void Customize()
        {
            if (Manager != null) Manager.Customize();
        }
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

        // The menu control that shows the menu's links.
        protected virtual PopupMenuBarControl CreateSubControl(BarManager manager)
        {
            return new PopupMenuBarControl(manager, this);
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
