// Stands in for the DevExpress control library (no registry serves it): one appearance of a bar item in a
// bar or menu.
using System.Drawing;
namespace DevExpress.XtraBars
{
    public class BarItemLink : System.IDisposable
    {
        public BarItemLink(BarItemLinks links, BarItem item, object linkedObject)
        {
            Links = links;
            Item = item;
            this.linkedObject = linkedObject;
        }

        // The bar, menu or control that shows the link; a menu control takes over the links it shows.
        internal object linkedObject;

        public BarItem Item { get; }

        // The collection the link stands in.
        public BarItemLinks Links { get; }

        // The bar, menu or container item that holds the link.
        public object LinkedObject
        {
            get { return linkedObject; }
        }

        public BarManager Manager
        {
            get { return Item == null ? null : Item.Manager; }
        }

        public bool BeginGroup { get; set; }

        // The name of the gallery item the link stands for, where it stands in a gallery.
        public string GalleryBarItemName { get; set; }

        // The hint the link shows: the item's.
        public string DisplayHint
        {
            get { return Item == null ? null : Item.Hint; }
        }

        // The link's rectangle in the control that shows it, and a point of it on the screen.
        public Rectangle Bounds { get; set; }

        public Point LinkPointToScreen(Point p)
        {
            System.Windows.Forms.Control control = LinkedObject as System.Windows.Forms.Control;
            Point inControl = new Point(Bounds.X + p.X, Bounds.Y + p.Y);
            return control == null ? inControl : control.PointToScreen(inControl);
        }

        // A group start the recent-items view puts before the link (between recent and other links).
        internal bool internalBeginGroup;

        // The bar the link stands on, or null in a menu.
        public Bar Bar
        {
            get { return LinkedObject as Bar; }
        }

        // The link's rectangle on the screen, as its bar or menu last laid it out.
        public virtual Rectangle SourceRectangleCore { get; set; }

        // How deep the link stands in open menus: 0 in a bar, one more in each sub-menu.
        public virtual int LiveLinkLevelCore
        {
            get
            {
                DevExpress.XtraBars.Controls.CustomControl control = LinkedObject as DevExpress.XtraBars.Controls.CustomControl;
                return control == null || control.OwnerLink == null || control.OwnerLink == this ? 0 : control.OwnerLink.LiveLinkLevelCore + 1;
            }
        }

        // Whether the link uses the key itself while it is active, and handles its release.
        public virtual bool IsNeededKeyCore(System.Windows.Forms.KeyEventArgs e)
        {
            return false;
        }

        public virtual void ProcessKeyUpCore(System.Windows.Forms.KeyEventArgs e)
        {
        }

        // The layout of the link, with the manager's draw parameters.
        public virtual DevExpress.XtraBars.ViewInfo.BarLinkViewInfo CreateViewInfoCore()
        {
            return new DevExpress.XtraBars.ViewInfo.BarLinkViewInfo(Manager == null ? null : Manager.DrawParametersCore, this);
        }

        // A springing link's share of its bar's free width, the part of it already given out, and the
        // least it takes; set by the bar that lays the link out.
        public int SpringWidth { get; set; }

        public int SpringTempWidth { get; set; }

        public int SpringMinWidth { get; set; }

        // How often the link was clicked, and its place among the recently used; menus show those first.
        public int ClickCount { get; set; }

        public int RecentIndex { get; set; } = -1;

        public bool MostRecentlyUsed { get; set; } = true;

        // Whether the link stands in a menu rather than on a bar.
        public bool IsLinkInMenu
        {
            get { return LinkedObject is Controls.CustomPopupBarControl || LinkedObject is PopupMenu || LinkedObject is BarSubItem; }
        }

        // The space around the link's contents, from the bar constants of its manager.
        public virtual int RealLinkHorzIndent
        {
            get { return Manager == null ? 0 : Manager.DrawParametersCore.Constants.BarItemHorzIndent; }
        }

        public virtual int RealLinkVertIndent
        {
            get { return Manager == null ? 0 : Manager.DrawParametersCore.Constants.BarItemVertIndent; }
        }

        public bool Visible { get; set; } = true;

        // Whether the link's sub-menu or popup is open.
        public bool Opened { get; set; }

        private string caption;

        // The link's own caption where one is set, else the item's.
        public virtual string Caption
        {
            get { return caption ?? (Item == null ? null : Item.Caption); }
            set { caption = value; }
        }

        public bool IsImageExist
        {
            get { return Item != null && Item.Glyph != null; }
        }

        public virtual bool IsLargeImageExist
        {
            get { return false; }
        }

        // Whether a separator is drawn before the link.
        protected virtual bool IsStartGroup
        {
            get { return BeginGroup; }
        }

        protected virtual StringAlignment Alignment
        {
            get { return StringAlignment.Near; }
        }

        // The rectangle a popup of the link opens beside, from the link's screen rectangle.
        protected virtual Rectangle CalcLinkOwnerRect(Rectangle sourceRect)
        {
            return sourceRect;
        }

        // Takes the link out of its collection and out of its item's links.
        public void Dispose()
        {
            if (Links != null)
            {
                Links.Remove(this);
            }
            if (Item != null)
            {
                Item.Links.Remove(this);
            }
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
