// Stands in for the DevExpress control library (no registry serves it): the side bar control: a stack of
// group caption bars, the active group's links (image and caption) shown below its bar, a link that can stay
// pressed (stuck). Part 080 holds its groups, items, links and layout records; builds in the HMI group with
// them (see Stubs.csproj). For UI automation it is the root of its items.
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.SideBar.Objects;
namespace DevExpress.SideBar
{
    /// <summary>
    /// Draws a stack of group caption bars and the active group's visible links, and turns mouse
    /// actions into pressed, hot, stuck-link and active-group changes. Each state change calls
    /// Changed, which clears the cached layout in drawInfo and invalidates the control; between
    /// BeginUpdate and EndUpdate these calls are held back, however deeply they nest. OnPaint and
    /// GetHitInfo rebuild the layout on demand in CalcDrawInfo: bars up to the active group stack
    /// at the top, later bars at the bottom, and the active group's links from TopLinkIndex fill
    /// the space between. The Added and Deleted callbacks keep ActiveGroup and StuckLink pointing
    /// at existing objects. For UI Automation the control reports itself as a list whose children
    /// are its items, and maps a screen point to the item of the link under it.
    /// </summary>
    public class SideBarCtl : Control, System.Windows.Automation.Provider.IRawElementProviderFragmentRoot
    {
        private Group activeGroup;
        private Link stuckLink;
        private Link pressedLink;
        private Link activeLink;
        private bool hideGroupCaption;
        private ImageList largeImageList;
        private ImageList smallImageList;
        private int updateCount;
        internal DrawInfo drawInfo = new DrawInfo();

        public SideBarCtl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            Groups = new Groups(this);
            Items = new Items(this);
            DefaultItemInterval = 10;
        }

        public event SideBarGroupEventHandler ActiveGroupChanged;

        public event SideBarLinkEventHandler StuckLinkChanged;

        public Groups Groups { get; }

        public Items Items { get; }

        public Font DefaultGroupFont
        {
            get { return Font; }
        }

        public Font DefaultItemFont
        {
            get { return Font; }
        }

        // The space between a link's image and the next link.
        public int DefaultItemInterval { get; set; }

        public ImageList LargeImageList
        {
            get { return largeImageList; }
            set { largeImageList = value; Changed(); }
        }

        public ImageList SmallImageList
        {
            get { return smallImageList; }
            set { smallImageList = value; Changed(); }
        }

        // Whether a clicked link stays pressed until another is clicked.
        public bool AllowStuck { get; set; }

        public Link StuckLink
        {
            get { return stuckLink; }
            set
            {
                if (!AllowStuck) value = null;
                if (stuckLink == value) return;
                stuckLink = value;
                StuckLinkChanged?.Invoke(this, new SideBarLinkEvent(value));
                Changed();
            }
        }

        // The link drawn pressed (sunken), and the one drawn hot (raised).
        public Link PressedLink
        {
            get { return pressedLink; }
            set { if (pressedLink != value) { pressedLink = value; Changed(); } }
        }

        public Link ActiveLink
        {
            get { return activeLink; }
            set { if (activeLink != value) { activeLink = value; Changed(); } }
        }

        // Whether the group caption bars are hidden (a side bar of one group shows only its links).
        public bool HideGroupCaption
        {
            get { return hideGroupCaption; }
            set { if (hideGroupCaption != value) { hideGroupCaption = value; Changed(); } }
        }

        public Group ActiveGroup
        {
            get { return activeGroup; }
            set
            {
                if (activeGroup == value) return;
                activeGroup = value;
                ActiveGroupChanged?.Invoke(this, new SideBarGroupEvent(value));
                Changed();
            }
        }

        // The designer host while the control is designed, else null.
        public IDesignerHost Designer
        {
            get { return Site == null ? null : Site.GetService(typeof(IDesignerHost)) as IDesignerHost; }
        }

        // A group or item made at design time joins the form's components.
        public void AddComponent(Component component)
        {
            if (Site != null && Site.Container != null && component.Site == null) Site.Container.Add(component);
        }

        public void BeginUpdate()
        {
            updateCount++;
        }

        public void EndUpdate()
        {
            if (--updateCount <= 0)
            {
                updateCount = 0;
                Changed();
            }
        }

        public void Changed()
        {
            if (updateCount > 0) return;
            drawInfo.Clear();
            Invalidate();
        }

        internal void GroupAdded(Group group)
        {
            if (ActiveGroup == null) ActiveGroup = group;
            Changed();
        }

        internal void GroupChanged(Group group)
        {
            Changed();
        }

        internal void GroupDeleted(Group group)
        {
            if (ActiveGroup == group) ActiveGroup = Groups.Count > 0 ? Groups[0] : null;
            Changed();
        }

        internal void ItemAdded(Item item)
        {
            Changed();
        }

        internal void ItemDeleted(Item item)
        {
            Changed();
        }

        internal void LinkDeleted(Link link)
        {
            if (StuckLink == link) StuckLink = null;
            Changed();
        }

        internal void TopLinkIndexChanged()
        {
            Changed();
        }

        // A caption bar: the group font's height and a margin.
        public int GetMinGroupHeight(Group group)
        {
            return HideGroupCaption ? 0 : group.Font.Height + 8;
        }

        // A link row: the image (when the group has images), the caption and the interval.
        public int GetItemHeight(Group group)
        {
            ImageList images = group.ImageList;
            return (images == null ? 0 : images.ImageSize.Height) + group.ItemsFont.Height + group.ItemInterval;
        }

        // The groups up to the active one stand at the top, the rest at the bottom.
        public Rectangle GetGroupRect(Group group)
        {
            int index = group.Index;
            int active = ActiveGroup == null ? Groups.Count - 1 : ActiveGroup.Index;
            Rectangle client = ClientRectangle;
            int top = client.Top;
            for (int i = 0; i < index && i <= active; i++) top += Groups[i].MinGroupHeight;
            if (index > active)
            {
                int bottom = client.Bottom;
                for (int i = Groups.Count - 1; i >= index; i--) bottom -= Groups[i].MinGroupHeight;
                top = bottom;
            }
            return new Rectangle(client.Left, top, client.Width, group.MinGroupHeight);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            CalcDrawInfo();
            for (int i = 0; i < Groups.Count && !HideGroupCaption; i++)
            {
                Group group = Groups[i];
                Rectangle r = drawInfo.GetGroupRect(i);
                ControlPaint.DrawButton(e.Graphics, r, ButtonState.Normal);
                TextRenderer.DrawText(e.Graphics, group.Caption, group.Font, r, SystemColors.ControlText);
            }
            if (ActiveGroup == null) return;
            for (int i = 0; i < drawInfo.ItemInfoCount; i++)
            {
                Link link = ActiveGroup.Links[ActiveGroup.TopLinkIndex + i] as Link;
                DrawInfo.ItemInfo info = drawInfo.GetItemInfo(i);
                ImageList images = ActiveGroup.ImageList;
                if (images != null && link.Item != null)
                {
                    int index = images == SmallImageList ? link.Item.SmallImageIndex : link.Item.LargeImageIndex;
                    if (index >= 0 && index < images.Images.Count) e.Graphics.DrawImage(images.Images[index], info.ImageRect);
                }
                if (link == StuckLink || link == PressedLink) ControlPaint.DrawBorder3D(e.Graphics, info.ImageRect, Border3DStyle.SunkenOuter);
                else if (link == ActiveLink) ControlPaint.DrawBorder3D(e.Graphics, info.ImageRect, Border3DStyle.RaisedInner);
                TextRenderer.DrawText(e.Graphics, link.Item == null ? "" : link.Item.Caption, ActiveGroup.ItemsFont, info.TextRect, SystemColors.ControlText);
            }
        }

        // Lays the group bars and the visible links of the active group out.
        private void CalcDrawInfo()
        {
            if (drawInfo.Ready) return;
            drawInfo.Clear();
            for (int i = 0; i < Groups.Count; i++) drawInfo.groupRects.Add(GetGroupRect(Groups[i]));
            if (ActiveGroup != null)
            {
                Rectangle bar = GetGroupRect(ActiveGroup);
                int bottom = ClientRectangle.Bottom;
                for (int i = ActiveGroup.Index + 1; i < Groups.Count; i++) bottom -= Groups[i].MinGroupHeight;
                drawInfo.itemsRect = new Rectangle(bar.Left, bar.Bottom, bar.Width, bottom - bar.Bottom);
                ImageList images = ActiveGroup.ImageList;
                Size image = images == null ? Size.Empty : images.ImageSize;
                int y = drawInfo.itemsRect.Top + ActiveGroup.ItemInterval / 2;
                for (int i = ActiveGroup.TopLinkIndex; i < ActiveGroup.Links.Count; i++)
                {
                    int height = ActiveGroup.ItemHeight;
                    if (y + height > drawInfo.itemsRect.Bottom) break;
                    DrawInfo.ItemInfo info = new DrawInfo.ItemInfo(new Rectangle(bar.Left, y, bar.Width, height));
                    info.ImageRect = new Rectangle(bar.Left + (bar.Width - image.Width) / 2, y, image.Width, image.Height);
                    info.TextRect = new Rectangle(bar.Left, y + image.Height, bar.Width, ActiveGroup.ItemsFont.Height);
                    drawInfo.itemInfo.Add(info);
                    y += height;
                }
            }
            drawInfo.ready = true;
        }

        // What stands at a point of the control: a group bar, a link, the links' area, or nothing.
        public HitInfo GetHitInfo(int x, int y)
        {
            CalcDrawInfo();
            HitInfo info = new HitInfo();
            Point p = new Point(x, y);
            for (int i = 0; i < drawInfo.GroupRectsCount && !HideGroupCaption; i++)
            {
                if (!drawInfo.GetGroupRect(i).Contains(p)) continue;
                info.hitTest = SideBarHitTest.Group;
                info.group = Groups[i];
                return info;
            }
            for (int i = 0; i < drawInfo.ItemInfoCount; i++)
            {
                if (!drawInfo.GetItemInfo(i).ItemRect.Contains(p)) continue;
                info.hitTest = SideBarHitTest.Link;
                info.group = ActiveGroup;
                info.link = ActiveGroup.Links[ActiveGroup.TopLinkIndex + i] as Link;
                info.visibleLinkIndex = i;
                return info;
            }
            if (drawInfo.ItemsRect.Contains(p))
            {
                info.hitTest = SideBarHitTest.Links;
                info.group = ActiveGroup;
            }
            return info;
        }

        // A click on a group bar opens the group; on a link, sticks it.
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            HitInfo info = GetHitInfo(e.X, e.Y);
            PressedLink = null;
            if (info.HitTest == SideBarHitTest.Group) ActiveGroup = info.Group;
            else if (info.HitTest == SideBarHitTest.Link) StuckLink = info.Link;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            PressedLink = GetHitInfo(e.X, e.Y).Link;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            ActiveLink = GetHitInfo(e.X, e.Y).Link;
        }

        System.Windows.Automation.Provider.ProviderOptions System.Windows.Automation.Provider.IRawElementProviderSimple.ProviderOptions
        {
            get { return System.Windows.Automation.Provider.ProviderOptions.ServerSideProvider; }
        }

        // The window's own provider gives what the side bar does not (e.g. its runtime id).
        System.Windows.Automation.Provider.IRawElementProviderSimple System.Windows.Automation.Provider.IRawElementProviderSimple.HostRawElementProvider
        {
            get { return IsHandleCreated ? System.Windows.Automation.Provider.AutomationInteropProvider.HostProviderFromHandle(Handle) : null; }
        }

        object System.Windows.Automation.Provider.IRawElementProviderSimple.GetPatternProvider(int patternId)
        {
            return null;
        }

        object System.Windows.Automation.Provider.IRawElementProviderSimple.GetPropertyValue(int propertyId)
        {
            if (propertyId == System.Windows.Automation.AutomationElementIdentifiers.ControlTypeProperty.Id) return System.Windows.Automation.ControlType.List.Id;
            if (propertyId == System.Windows.Automation.AutomationElementIdentifiers.NameProperty.Id) return Text;
            if (propertyId == System.Windows.Automation.AutomationElementIdentifiers.AutomationIdProperty.Id) return Name;
            return null;
        }

        System.Windows.Rect System.Windows.Automation.Provider.IRawElementProviderFragment.BoundingRectangle
        {
            get
            {
                Rectangle r = RectangleToScreen(ClientRectangle);
                return new System.Windows.Rect(r.X, r.Y, r.Width, r.Height);
            }
        }

        System.Windows.Automation.Provider.IRawElementProviderFragmentRoot System.Windows.Automation.Provider.IRawElementProviderFragment.FragmentRoot
        {
            get { return this; }
        }

        System.Windows.Automation.Provider.IRawElementProviderSimple[] System.Windows.Automation.Provider.IRawElementProviderFragment.GetEmbeddedFragmentRoots()
        {
            return null;
        }

        int[] System.Windows.Automation.Provider.IRawElementProviderFragment.GetRuntimeId()
        {
            return null;
        }

        // The items are the side bar's children, first to last.
        System.Windows.Automation.Provider.IRawElementProviderFragment System.Windows.Automation.Provider.IRawElementProviderFragment.Navigate(System.Windows.Automation.Provider.NavigateDirection direction)
        {
            if (Items.Count == 0) return null;
            if (direction == System.Windows.Automation.Provider.NavigateDirection.FirstChild) return Items[0];
            if (direction == System.Windows.Automation.Provider.NavigateDirection.LastChild) return Items[Items.Count - 1];
            return null;
        }

        void System.Windows.Automation.Provider.IRawElementProviderFragment.SetFocus()
        {
            Focus();
        }

        // The item of the link under the screen point, or the side bar itself.
        System.Windows.Automation.Provider.IRawElementProviderFragment System.Windows.Automation.Provider.IRawElementProviderFragmentRoot.ElementProviderFromPoint(double x, double y)
        {
            Point p = PointToClient(new Point((int)x, (int)y));
            Link link = GetHitInfo(p.X, p.Y).Link;
            return link != null && link.Item != null ? (System.Windows.Automation.Provider.IRawElementProviderFragment)link.Item : this;
        }

        // The item of the stuck link has the focus, if any.
        System.Windows.Automation.Provider.IRawElementProviderFragment System.Windows.Automation.Provider.IRawElementProviderFragmentRoot.GetFocus()
        {
            return StuckLink != null ? StuckLink.Item : null;
        }
    }
}
