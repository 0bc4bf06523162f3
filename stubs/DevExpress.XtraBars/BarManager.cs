// Stands in for the DevExpress control library (no registry serves it): the component that owns a form's
// bars and the items their links show.
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Utils.Serializing;
using DevExpress.XtraBars.ViewInfo;
namespace DevExpress.XtraBars
{
    public class BarManager : Component
    {
        private readonly ArrayList items = new ArrayList();
        private readonly ArrayList bars = new ArrayList();
        private readonly Hashtable popupContextMenus = new Hashtable();
        private Helpers.BarManagerHelpers helpers;
        private BarDrawParameters drawParameters;
        private Painters.PrimitivesPainter primitivesPainter;

        public BarManager()
        {
        }

        public BarManager(IContainer container)
        {
            container.Add(this);
        }

        // Every item of the manager, in the order it was added.
        public ArrayList Items
        {
            get { return items; }
        }

        [XtraSerializableProperty]
        public ArrayList Bars
        {
            get { return bars; }
        }

        public virtual Control Form { get; set; }

        public Bar StatusBar { get; set; }

        public Bar MainMenu { get; set; }

        // The images of large buttons.
        public ImageList LargeImages { get; set; }

        public System.Drawing.Image SubMenuBackgroundImage { get; set; }

        // While the layout is read, and while the user customizes the bars.
        public bool IsLoading { get; protected set; }

        public bool IsCustomizing { get; protected set; }

        // Whether menus can show the items not recently used, and the share of clicks that makes an item recent.
        public bool CanShowNonRecentItems
        {
            get { return !ShowFullMenus; }
        }

        public int MostRecentItemsPercent { get; set; } = 95;

        // The text of one of the bars' own items.
        public virtual string GetString(BarString id)
        {
            switch (id)
            {
                case BarString.CustomizeButton: return "&Customize...";
                case BarString.ResetButton: return "&Reset Toolbar";
                default: return id.ToString();
            }
        }

        // The colours the manager sets for its bars; Color.Empty leaves the paint style's colour.
        public System.Drawing.Color BarBackColor { get; set; } = System.Drawing.Color.Empty;

        public System.Drawing.Color SubMenuBackColor { get; set; } = System.Drawing.Color.Empty;

        public System.Drawing.Color MainMenuBarBackColor { get; set; } = System.Drawing.Color.Empty;

        public System.Drawing.Color StatusBarBackColor { get; set; } = System.Drawing.Color.Empty;

        // Whether a bar can be moved along its row; when not, the bars keep no offsets.
        public bool AllowMoveBarOnToolbar { get; set; } = true;

        public bool IsDesignMode
        {
            get { return DesignMode; }
        }

        public virtual Helpers.BarManagerHelpers HelperCore
        {
            get { return helpers ?? (helpers = new Helpers.BarManagerHelpers(this)); }
        }

        // What the bars are drawn with: sizes and colours.
        public virtual BarDrawParameters DrawParametersCore
        {
            get { return drawParameters ?? (drawParameters = new BarDrawParameters(this)); }
        }

        public virtual Painters.PrimitivesPainter PPainterCore
        {
            get { return primitivesPainter ?? (primitivesPainter = new Painters.PrimitivesPainter(this)); }
        }

        // The bars that dock into the rows of the dock controls.
        public virtual ArrayList DockableObjects
        {
            get
            {
                ArrayList list = new ArrayList();
                foreach (object bar in Bars)
                {
                    if (bar is Utils.IDockableObject) list.Add(bar);
                }
                return list;
            }
        }

        public object DockManager { get; set; }

        public BarAndDockingController Controller { get; set; }

        // The dock controls (top, bottom, left, right areas) that the bars sit in.
        public BarDockControls DockControls { get; } = new BarDockControls();

        // A point outside every bar: where the mouse is taken to be when it is nowhere.
        public static readonly System.Drawing.Point zeroPoint = new System.Drawing.Point(-10000, -10000);

        // Open initializations and loads; while a load is open no change is told.
        internal int initCount;
        internal int lockFireChanged;

        // The form the manager's bars are on.
        public Form OForm
        {
            get { return Form == null ? null : Form.FindForm(); }
        }

        public Form RealFormCore
        {
            get { return OForm; }
        }

        // The bars and menus that hold links of the manager's items.
        public ArrayList ItemHolders { get; } = new ArrayList();

        private DevExpress.XtraEditors.Repository.PersistentRepository editorsRepository;

        // The repository whose items the manager's edit items share.
        public DevExpress.XtraEditors.Repository.PersistentRepository EditorsRepository
        {
            get { return editorsRepository ?? (editorsRepository = new DevExpress.XtraEditors.Repository.PersistentRepository()); }
        }

        // Starts customizing the bars.
        public void Customize()
        {
            IsCustomizing = true;
        }

        // Builds the holder's links from the saved links.
        public void CreateLinks(BarLinksHolder holder, LinksInfo links)
        {
            if (holder == null || links == null) return;
            foreach (LinkPersistInfo info in links)
            {
                if (info.Item != null && Items.Contains(info.Item)) holder.AddItem(info.Item, info);
            }
        }

        // Makes the target hold what the source holds, link by link.
        public void SynchronizeLinksInfo(LinksInfo target, LinksInfo source)
        {
            if (target == null || source == null) return;
            target.Clear();
            foreach (LinkPersistInfo info in source)
            {
                target.Add(info);
            }
        }

        // Whether the mouse pointer is over the control, so that the pointer is hidden while it paints.
        public static bool NeedHideCursor(Control control)
        {
            return control != null && control.IsHandleCreated && control.ClientRectangle.Contains(control.PointToClient(Cursor.Position));
        }

        public bool DockingEnabled { get; set; } = true;

        // Whether a right click on the bars shows the list of toolbars.
        public bool AllowShowToolbarsPopup { get; set; } = true;

        // The paint styles the bars can be drawn in.
        public ArrayList PaintStyles { get; } = new ArrayList
        {
            new Styles.BarManagerPaintStyle("Default"),
            new Styles.BarManagerPaintStyle("Office2000"),
            new Styles.BarManagerPaintStyle("WindowsXP"),
            new Styles.BarManagerPaintStyle("Skin")
        };

        // The images of the items (an ImageList).
        public object Images { get; set; }

        // Whether menus show all their items at once rather than the recently used ones first.
        public bool ShowFullMenus { get; set; }

        // The largest item id given out; a new item gets the next one.
        public int MaxItemId { get; set; }

        public BarSelectionInfo SelectionInfo { get; } = new BarSelectionInfo();

        public int GetNewItemId()
        {
            return ++MaxItemId;
        }

        // The popup menu that right-clicking the control shows; null shows none.
        public void SetPopupContextMenu(Control control, object menu)
        {
            if (menu == null)
            {
                popupContextMenus.Remove(control);
            }
            else
            {
                popupContextMenus[control] = menu;
            }
        }

        public object GetPopupContextMenu(Control control)
        {
            return popupContextMenus[control];
        }

        // Runs the item whose caption has the key as its accelerator (the letter after '&'); returns
        // whether one did.
        public bool ProcessLinkAccelerator(Keys keyCode)
        {
            char key = char.ToUpperInvariant((char)(keyCode & Keys.KeyCode));
            foreach (BarItem item in items)
            {
                string caption = item.Caption;
                int amp = caption == null ? -1 : caption.IndexOf('&');
                if (amp >= 0 && amp + 1 < caption.Length && char.ToUpperInvariant(caption[amp + 1]) == key && item.Enabled)
                {
                    item.PerformClick();
                    return true;
                }
            }
            return false;
        }

        private BarItemLink pressedLink;
        private int updateCount;

        public event ShortcutItemClickEventHandler ShortcutItemClick;

        public event HighlightedLinkChangedEventHandler PressedLinkChanged;

        public DevExpress.Utils.ToolTipController ToolTipController { get; set; }

        // Whether the user may change the bars (add, remove, move links).
        public bool AllowCustomization { get; set; } = true;

        public bool IsUpdateLocked
        {
            get { return updateCount > 0; }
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

        // The link being pressed; a change tells the PressedLinkChanged handlers.
        public BarItemLink PressedLink
        {
            get { return pressedLink; }
            set
            {
                if (pressedLink == value)
                {
                    return;
                }
                BarItemLink prev = pressedLink;
                pressedLink = value;
                PressedLinkChanged?.Invoke(this, new HighlightedLinkChangedEventArgs(value, prev));
            }
        }

        // Runs the item of a shortcut unless a ShortcutItemClick handler cancels; returns whether it ran.
        public bool RunShortcut(BarItem item, object shortcut)
        {
            ShortcutItemClickEventArgs e = new ShortcutItemClickEventArgs(item, item.Links.Count > 0 ? item.Links[0] : null, shortcut);
            ShortcutItemClick?.Invoke(this, e);
            if (e.Cancel || !item.Enabled)
            {
                return false;
            }
            item.PerformClick();
            return true;
        }

        // Writes the manager's layout (its bars and their links) as XML.
        public virtual void SaveLayoutToXml(string xmlFile)
        {
            SaveLayoutCore(new XmlXtraSerializer(), xmlFile);
        }

        public void SaveToStream(System.IO.Stream stream)
        {
            SaveLayoutCore(new XmlXtraSerializer(), stream);
        }

        // Reads a layout saved by SaveLayoutToXml back into the bars.
        public virtual void RestoreLayoutFromXml(string xmlFile)
        {
            RestoreLayoutCore(new XmlXtraSerializer(), xmlFile);
        }

        public void RestoreFromStream(System.IO.Stream stream)
        {
            RestoreLayoutCore(new XmlXtraSerializer(), stream);
        }

        protected void RestoreLayoutCore(XtraSerializer serializer, object path)
        {
            serializer.DeserializeObject(this, path, "BarManager");
        }

        protected void SaveLayoutCore(XtraSerializer serializer, object path)
        {
            serializer.SerializeObject(this, path, "BarManager");
        }
    }
}
