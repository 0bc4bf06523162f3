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

        public virtual BarItemBorderStyle BorderStyle { get; set; }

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

        protected virtual bool IsPrivateItem
        {
            get { return false; }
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
