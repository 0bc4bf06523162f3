// Stands in for the DevExpress control library (no registry serves it): a toolbar or menu bar of a bar
// manager, holding links to the manager's items.
using System;
using System.ComponentModel;
using DevExpress.Utils.Serializing;
namespace DevExpress.XtraBars
{
    public class Bar : Component, Utils.IDockableObject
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

        // Where the bar docks: the side, its row and column there, and its distance along the row.
        public BarDockStyle DockStyle { get; set; } = BarDockStyle.Top;

        public int DockRow { get; set; } = -1;

        public int DockCol { get; set; } = -1;

        public int Offset { get; set; }

        // The row and column the bar was docked at, as the layout keeps them.
        public int CustomDockRow
        {
            get { return DockRow; }
            set { DockRow = value; }
        }

        public int CustomDockCol
        {
            get { return DockCol; }
            set { DockCol = value; }
        }

        // Where and how large the bar is while it floats.
        public System.Drawing.Point FloatLocation { get; set; }

        public System.Drawing.Size FloatSize { get; set; }

        public System.Drawing.Color BackColor { get; set; } = System.Drawing.Color.Empty;

        public System.Drawing.Image BackgroundImage { get; set; }

        // The indents of the bar's items; 0 leaves the bar constants'.
        public int BarItemHorzIndent { get; set; }

        public int BarItemVertIndent { get; set; }

        public bool IsMainMenu
        {
            get { return Manager != null && Manager.MainMenu == this; }
        }

        public bool IsStatusBar
        {
            get { return Manager != null && Manager.StatusBar == this; }
        }

        // The dock control at the bar's side, or null while it floats.
        public BarDockControl DockControl
        {
            get
            {
                if (Manager == null || DockStyle == BarDockStyle.None) return null;
                foreach (object control in Manager.DockControls)
                {
                    BarDockControl dockControl = control as BarDockControl;
                    if (dockControl != null && dockControl.DockStyle == DockStyle) return dockControl;
                }
                return null;
            }
        }

        public bool IsVisible
        {
            get { return Visible; }
            set { Visible = value; }
        }

        // Whether the user set the bar's visibility by hand (from the list of toolbars).
        public bool IsPinned { get; private set; }

        public virtual void Pinned(bool pinned)
        {
            IsPinned = pinned;
        }

        private Controls.CustomBarControl barControl;

        // The control that shows the bar; the bar is told once it has one (BarCreated).
        public Controls.CustomBarControl BarControl
        {
            get { return barControl; }
            internal set
            {
                barControl = value;
                if (value != null) BarCreated();
            }
        }

        protected virtual void BarCreated()
        {
        }

        // Brings the bar's control up to date with its links.
        public virtual void UpdateUI()
        {
            if (BarControl != null) BarControl.LayoutChanged();
        }

        // Takes the bar back to its saved links.
        public virtual void Reset()
        {
            CreateLinksFormLinksInfoCore();
            UpdateUI();
        }

        private int updateCount;

        // Holds back the bar's updates until the last EndUpdate, which brings the bar up to date once.
        public void BeginUpdate()
        {
            updateCount++;
        }

        public void EndUpdate()
        {
            if (updateCount > 0 && --updateCount == 0) UpdateUI();
        }

        // What the user may do with the bar.
        public OptionsBar OptionsBar { get; } = new OptionsBar();

        // Fills the quick customization menu of the bar: one entry for each link, checked while the link
        // is shown.
        protected virtual void CreateQuickCustomizationLinksCore(BarSubItem item, bool addCustomizeButton)
        {
            if (item == null) return;
            foreach (BarItemLink link in ItemLinks)
            {
                item.AddItem(CreateQMenuItem(this, link, link.Caption));
            }
        }

        // An entry of the quick customization menu that shows or hides the link.
        protected BarItem CreateQMenuItem(Bar bar, BarItemLink link, string caption)
        {
            InternalItems.BarQMenuCustomizationItem item = new InternalItems.BarQMenuCustomizationItem(bar, Manager, true);
            item.Tag = link;
            item.Caption = caption;
            item.down = link.Visible;
            return item;
        }

        // The saved links of the bar, from which its links are built once the layout is read back.
        public LinksInfo LinksPersistInfo { get; set; } = new LinksInfo();

        public BarCanDockStyle CanDockStyle { get; set; } = BarCanDockStyle.All;

        // The brush of the bar's background.
        public System.Drawing.Brush RealBackBrush
        {
            get { return new System.Drawing.SolidBrush(BackColor.IsEmpty ? System.Drawing.SystemColors.Control : BackColor); }
        }

        public void CreateLinksFormLinksInfoCore()
        {
            if (LinksPersistInfo == null || LinksPersistInfo.Count == 0) return;
            ItemLinks.Clear();
            foreach (LinkPersistInfo info in LinksPersistInfo)
            {
                if (info.Item == null) continue;
                BarItemLink link = AddItem(info.Item);
                link.BeginGroup = info.BeginGroup;
                link.Visible = info.Visible;
            }
        }

        // Asks the user whether to take the bar back to its saved links, and does so on yes.
        public void AskReset()
        {
            string name = string.IsNullOrEmpty(Text) ? BarName : Text;
            if (System.Windows.Forms.MessageBox.Show("Reset the toolbar '" + name + "'?", "Reset", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                CreateLinksFormLinksInfoCore();
        }

        // The main menu and the status bar take their rows alone.
        public bool UseWholeRow
        {
            get { return IsMainMenu || IsStatusBar; }
        }

        public bool CanUseSameRowAs(Utils.IDockableObject dockObject)
        {
            return !UseWholeRow && !dockObject.UseWholeRow;
        }

        public void MakeDocking(BarDockControl dockControl, bool updateLayout)
        {
            if (dockControl == null) return;
            DockStyle = dockControl.DockStyle;
            dockControl.AddDockable(this, DockRow, DockCol);
            if (updateLayout) dockControl.DockRowChanged(dockControl.RowByDockable(this));
        }

        // Records the row and column the bar ended up in.
        public void ApplyDockRowCol()
        {
            BarDockControl dockControl = DockControl;
            Docking.DockRow row = dockControl == null ? null : dockControl.RowByDockable(this);
            if (row == null) return;
            DockRow = dockControl.Rows.IndexOf(row);
            DockCol = row.IndexOf(this);
        }

        // Docks a bar that became visible; undocks one that was hidden.
        void Utils.IDockableObject.VisibleChanged()
        {
            BarDockControl dockControl = DockControl;
            if (dockControl == null) return;
            if (Visible) MakeDocking(dockControl, true);
            else dockControl.RemoveDockable(this, true, false);
        }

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
