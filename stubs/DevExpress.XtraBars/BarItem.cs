// Stands in for the DevExpress control library (no registry serves it): a command of a bar manager
// (button, edit, sub-menu ...), shown through its links.
using System.ComponentModel;
using System.Drawing;
namespace DevExpress.XtraBars
{
    public class BarItem : Component
    {
        private readonly BarItemLinkCollection links = new BarItemLinkCollection();
        private BarManager manager;
        private int width;

        public BarItem()
        {
        }

        public BarItem(BarManager manager)
        {
            Manager = manager;
        }

        public BarManager Manager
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
                    manager.Items.Remove(this);
                }
                manager = value;
                if (manager != null && !manager.Items.Contains(this))
                {
                    manager.Items.Add(this);
                }
                OnManagerChanged();
            }
        }

        public int Id { get; set; }

        public string Name { get; set; }

        public virtual string Caption { get; set; }

        public virtual string Hint { get; set; }

        public virtual Image Glyph { get; set; }

        // The glyphs of the item when shown as a large button: normal, hot (under the mouse) and disabled.
        public virtual Image LargeGlyph { get; set; }

        public virtual Image LargeGlyphHot { get; set; }

        public virtual Image LargeGlyphDisabled { get; set; }

        public event ItemClickEventHandler ItemClick;

        protected internal BarItemBorderStyle borderStyle;

        public virtual BarItemBorderStyle BorderStyle
        {
            get { return borderStyle; }
            set { borderStyle = value; }
        }

        // The space added left and right of the item's contents on a bar.
        public int LeftIndent { get; set; }

        public int RightIndent { get; set; }

        public StringAlignment TextAlignment { get; set; } = StringAlignment.Near;

        public virtual BarButtonStyle ButtonStyle { get; set; }

        // Whether a drop-down button opens its menu from the whole button rather than its arrow.
        public bool ActAsDropDown { get; set; }

        // The large images of the item in the manager's large image list, by state; -1 for none.
        public int LargeImageIndex { get; set; } = -1;

        public int LargeImageIndexHot { get; set; } = -1;

        public int LargeImageIndexDisabled { get; set; } = -1;

        // The name the program looks the item up by, apart from the designer's name.
        public string InternalName { get; set; } = "";

        // Open updates; items that hold links count their own rebuilds here too.
        protected internal int lockUpdate;

        public bool IsUpdateLocked
        {
            get { return lockUpdate > 0; }
        }

        public void BeginUpdate()
        {
            lockUpdate++;
        }

        // The item's links are redrawn once the last update ends.
        public void EndUpdate()
        {
            if (lockUpdate > 0 && --lockUpdate == 0 && Manager != null && Manager.Form != null) Manager.Form.Invalidate(true);
        }

        // Where the caption stands against the glyph of a large button.
        public virtual BarItemCaptionAlignment CaptionAlignment { get; set; }

        public virtual bool Enabled { get; set; } = true;

        public BarItemVisibility Visibility { get; set; }

        public object Tag { get; set; }

        public BarItemPaintStyle PaintStyle { get; set; }

        public StateAppearances ItemAppearance { get; } = new StateAppearances();

        public virtual int Width
        {
            get { return width; }
            set { width = value; }
        }

        // Every link that shows this item.
        public BarItemLinkCollection Links
        {
            get { return links; }
        }

        public virtual bool CloseSubMenuOnClick
        {
            get { return true; }
        }

        // Set for the manager's own items (customization, lists), which the user does not see in the
        // item lists.
        protected internal bool isPrivateItem;

        protected virtual bool IsPrivateItem
        {
            get { return isPrivateItem; }
        }

        // Whether a check button is pressed in.
        protected internal bool down;

        public virtual bool Down
        {
            get { return down; }
            set
            {
                if (down == value) return;
                down = value;
                OnItemChanged();
            }
        }

        public int ImageIndex { get; set; } = -1;

        // The widest the item's links get (0: no limit), and the name screen readers give the item.
        public int MaxWidth { get; set; }

        public string AccessibleName { get; set; }

        // Takes the item's links out of the bars and menus that show them.
        public void ResetLinks()
        {
            for (int i = Links.Count - 1; i >= 0; i--)
            {
                BarItemLink link = Links[i];
                if (link.Links != null) link.Links.Remove(link);
            }
            Links.Clear();
        }

        // The keys that run the item.
        public BarShortcut ItemShortcut { get; set; }

        // The item changed: its links are drawn again (once the update ends, while one is open).
        protected void OnItemChanged()
        {
            if (IsUpdateLocked || Manager == null || Manager.Form == null) return;
            Manager.Form.Invalidate(true);
        }

        // A property of the item's links changed (e.g. their width): they are laid out again.
        protected void UpdateLinkProperty(BarLinkProperty property)
        {
            if (IsUpdateLocked || Manager == null || Manager.Form == null) return;
            Manager.Form.PerformLayout();
        }

        // Finishes the item once the manager's layout is read back.
        public void AfterLoadCore()
        {
            AfterLoad();
        }

        // Called before the item's links are shown, for items that fill them on demand.
        public virtual void OnGetItemDataCore()
        {
        }

        protected virtual bool CanKeyboardSelect
        {
            get { return Enabled; }
        }

        public virtual bool ContainsItem(BarItem item)
        {
            return false;
        }

        public virtual void Reset()
        {
            Caption = null;
            Hint = null;
            Glyph = null;
            Enabled = true;
        }

        public virtual BarItemLink CreateLinkCore(BarItemLinks links, object linkedObject)
        {
            return new BarItemLink(links, this, linkedObject);
        }

        // The paint style a link uses: the item's own, or the caption and glyph where it is Standard.
        protected virtual BarItemPaintStyle CalcRealPaintStyle(BarItemLink link)
        {
            return PaintStyle;
        }

        // Returns whether the click was handled.
        protected virtual bool OnClick(BarItemLink link)
        {
            return false;
        }

        protected virtual void OnManagerChanged()
        {
        }

        protected virtual void AfterLoad()
        {
        }

        // A click the item doesn't handle itself goes to its ItemClick handlers.
        public void PerformClick()
        {
            BarItemLink link = links.Count > 0 ? links[0] : null;
            if (!OnClick(link)) RaiseItemClick(link);
        }

        protected virtual void RaiseItemClick(BarItemLink link)
        {
            ItemClickEventHandler handler = ItemClick;
            if (handler != null) handler(this, new ItemClickEventArgs(this, link));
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
