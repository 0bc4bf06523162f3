using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Controls;
using System.Collections;
using System.Security.Permissions;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Framework.Resources;
using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using DevExpress.Utils.Serializing;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Bar;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
    #region ContextMenuX Class

    /// <summary>
    /// ContextMenuX is the visual object that allows the ContextMenu to be
    /// skinned and themed. The Hmi ContextMenu objects interact with the
    /// ContextMenuX to enable skinning and theming
    /// </summary>
    [DesignerCategory("None")]
    public class ContextMenuX :
        PopupMenu,
        IContextMenuResource
    {
        #region ContextMenuX Private Members
        ///////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Private member variables for ContextMenuX
        /// </summary>
        private object renderObj = null;

        /// <summary>
        /// Cleared in Dispose but never read here.
        /// </summary>
        private IResourceGenerator menuGenerator ;

        private Type snapInType ;
        private IMenuItemResource defaultItem ;
        private Type createdForType;
        
        /// <summary>
        /// Starts true, so Release does nothing until this is cleared through the property or
        /// ReleaseForced.
        /// </summary>
        bool excludedFromRelease = true;
        #endregion ContextMenuX Private Members



		#region Override PopupMenu

		protected override void Dispose(bool fDisposing)
		{
            // The base disposes first; the references are dropped afterwards.
            base.Dispose(fDisposing);
			
			// release the generator
            this.menuGenerator = null;
			// Release the skin object.
			this.renderObj = null;   
		}
		protected override DevExpress.XtraBars.Controls.PopupMenuBarControl CreateSubControl(DevExpress.XtraBars.BarManager manager)
		{
            // Runs OnPopUp every time the popup's sub control is created. The popping-up handlers
            // and per-item refresh therefore run before the control exists for this showing.
            OnPopUp();
            DevExpress.XtraBars.Controls.PopupMenuBarControl control = base.CreateSubControl(manager);
            if (control != null && string.IsNullOrEmpty(control.AccessibleName))
            {
                control.AccessibleName = "PopupMenuBarControl";
            }
            return control;
		}
        #endregion

		#region Constructors (public)

        /// <summary>
        /// Constructor where menuGenerator is not specified
        /// </summary>
        /// 
        //---------------------------------------------------------------------
        public ContextMenuX()
        {
			// Obtain the Skin rendering object from ThemeManager. ThemeManager will
			// find the appropriate ToolBarRendererX class specified by the
			// current Theme. Theme calls are determined by other classes - such as 
			// StatusBarRendererX - these renderers simply query for a specific type
			// from the Skin in order to determine painting color, style, etc.
			renderObj = ThemeManager.IThemeManager.GetRendererObject(this);
        }

        //---------------------------------------------------------------------
        public ContextMenuX(IResourceGenerator menuGenerator) : this()
        {
            this.menuGenerator = menuGenerator;
        }

        #endregion Constructors (public)

        //---------------------------------------------------------------------
        public bool ExcludedFromRelease
        {
            get
            {
                return this.excludedFromRelease;
            }
            set
            {
                this.excludedFromRelease = value;
            }
        }

		#region IResource Members
        /// <summary>
        /// InternalName, ID and Text all read and write this one field, so setting any of them
        /// changes the other two.
        /// </summary>
        string internalName = string.Empty;

        public string InternalName
        {
            get { return this.internalName; }
            set { this.internalName = value; }
        }
        public string ID
		{
			get { return internalName; }
			set {internalName = value; }
		}
        public ResourceType Type
        {
            get { return ResourceType.CONTEXT_MENU; }
        }

        //---------------------------------------------------------------------
        ///<summary>
        ///  Description : 
        ///  Returns the Text of the menu
		/// </summary>
        ///<param name="N/A"></param>
        /// <returns>string</returns>
        /// 
        public string Text
        {
            get
            {
                return this.internalName;
            }
            set
            {
                internalName = value;
            }
        }
        /// <summary>
        /// Always reports enabled, and any value set is discarded.
        /// </summary>
        public bool Enabled
        {
            set
            {
                ;
            }
            get
            {
                return true;
            }
		}

        //---------------------------------------------------------------------
        ///<summary>
        ///  Description : 
        ///  Releases all the resources associated with the menu
        /// </summary>
        ///<param name="N/A"></param>
        /// <returns>N/A</returns>
        /// 
        public void Release()
        {
            // Links are cleared inside BeginUpdate/EndUpdate so the menu is not laid out again per
            // link, then the menu is disposed.
            if (this.excludedFromRelease == false)
            {
                this.BeginUpdate();
                this.ClearLinks();
                this.EndUpdate();
                this.Dispose();
            }
        
        }
        #endregion
        
        //---------------------------------------------------------------------
        ///<summary>
        ///  Description : 
        ///  This method will return type of the snapin  manging this menu.
        /// </summary>
        ///<param name="">N/A</param>
        /// <returns>type: SnapinType</returns>
        /// 
        public Type SnapInType
        {
            get
            {
                return snapInType;
            }
            set
            {
                snapInType = value;
            }
        }

        //---------------------------------------------------------------------
        ///<summary>
        ///  Description : 
        ///  This method will display the menu at the specified Control 
        ///  and  location.
        /// </summary>
        ///<param name="c">The Control object where the
        /// menu gets popped up.</param>
        ///<param name="p">Point object indicating the  location.</param>
        /// <returns>N/A</returns>
        /// 
        public void Show(Control c, Point p)
        {
            // The control argument is ignored, so p is treated as a screen location.
            Show(p);
        }

        //---------------------------------------------------------------------
        ///<summary>
        ///  Description : 
        ///  This method will display the menu at the specified location
        ///  on the screen
        /// </summary>
        ///<param name="p">Point object indicating the location.</param>
        /// <returns>N/A</returns>
        /// 
        public void Show(Point p)
        {
            this.ShowPopup(p);
        }

        //---------------------------------------------------------------------
        ///<summary>
        ///  Description : 
        ///  Used to add a menu item to the existing list of menu  items.
        /// </summary>
        ///<param name="uiReference">ToolBarItem to be added to the manager.</param>
        /// <returns>N/A</returns>
        /// 
        public void  AddItem(IMenuItemResource  itemToAdd)
        {
            // Items that are not BarItem are ignored silently. The item is registered with a
            // manager before it is linked, so the link belongs to the same manager.
            if (itemToAdd is BarItem item)
            {
                if (!Valid(item))
                {
                    // cannot register the command without a manager
                    return;
                }
                Register(itemToAdd);
                BarItemLink link = this.AddItem(item);
                if (link != null)
                {
                    // Separator state comes from the item's own BeginGroup flag.
                    link.BeginGroup = RequiresBeginGroup(itemToAdd);
                }
            }
        }

        //---------------------------------------------------------------------
        ///<summary>
        ///  Description : 
        ///  Used to add a menu item to the existing list of menu  items. The item will
        ///  be placed at the desired position within the context menu
        /// </summary>
        ///<param name="item">ToolBarItem to be added to the collection.</param>
        /// <returns>N/A</returns>
        /// 
        public void AddItem(IMenuItemResource itemToAdd, int position)
        {
            BarItemLink link = null;
            if (itemToAdd is BarItem toolItem) 
            {
                // A negative position, or no manager on either the menu or the item, drops the
                // item without any notice.
                if (Valid(toolItem, position))
                {
                    Register(itemToAdd);
                    // A position equal to the count finds no link, so FindLink returns null for
                    // the insert. Only positions greater than the count append; for example, with
                    // 3 links, 4 appends and 3 goes to InsertItem with a null link.
                    if (position > this.ItemLinks.Count)
                    {
                        link = this.AddItem(toolItem);
                    }
                    else
                    {
                        BarItemLink position_link = FindLink(position);
                        link = this.InsertItem(position_link, toolItem);
                    }

                    if (link != null)
                        link.BeginGroup = this.RequiresBeginGroup(itemToAdd);
                }
            }
        }

        //---------------------------------------------------------------------
        ///<summary>
        ///  Description : 
        ///  Used to add a menu item to an existing list of menu  items.
        /// </summary>
        ///<param name="item">ToolBarItem to be added to the collection.</param>
        ///<param name="parentInternalName">ToolBarItem to be parent  to the collection.</param>
        /// <returns>N/A</returns>
        public void AddItem( IMenuItemResource itemToAdd,
            string parentInternalName)
        {
            BarItemLink retVal = null;
            if (itemToAdd is BarItem toolItem)
            {
                if (Valid(toolItem))
                {
                    Register(itemToAdd);
                    // The parent is looked up by ID among the manager items first and then in this
                    // menu's links. A parent that is missing or is not a SubMenuItemX drops the
                    // item after it has already been registered.
                    if (GetParent(parentInternalName) is SubMenuItemX parent)
                    {
                        // The same item is never linked twice under the same parent.
                        if (!LinkExisting(parent, toolItem))
                        {
                            retVal = parent.AddItem(toolItem);
                            if (retVal != null)
                            {
                                retVal.BeginGroup = this.RequiresBeginGroup(itemToAdd);
                            }
                        }
                    }
                }
            }
        }

        //---------------------------------------------------------------------
        ///<summary>
        ///  Description : 
        ///  Used to add a collection of menu items to the end of the existing list of menu  items.
        /// </summary>
        ///<param name="menuItems">collection of MenuItems to be added to the manager.</param>
        /// <returns>N/A</returns>
        /// 
        public void AddItems(ArrayList menuItems)
        {
            // Unlike AddItem, this path skips Register, so items are not deduplicated by ID.
            // Elements that are not IResource throw a cast exception in the foreach.
            if ((menuItems != null) && menuItems.Count > 0)
            {
                foreach (IResource menuToAdd in menuItems)
                {
                    if ( menuToAdd is BarItem toolItem)
                    {
                        if (this.Manager == null)
                        {
                            // This will be the manager for the context menu. Set it
                            this.Manager = toolItem.Manager;
                        }
                        
                        BarItemLink link = this.AddItem(toolItem);
                       
                        if (RequiresBeginGroup(menuToAdd))
                        {
                            // A null link here throws. Flags are only ever set to true, never
                            // cleared.
                            link.BeginGroup = true;
                        }
                    }
                }
            }
        }

        //---------------------------------------------------------------------
        ///<summary>
        ///  Description : 
        ///  Used to remove the associated toolbar item from the toolbar.
        /// </summary>
        ///<param name="itemToRemove">Menu to be removed from the manager.</param>
        /// <returns>N/A</returns>
        /// 
        public void RemoveItem(IMenuItemResource itemToRemove)
        {
            if (itemToRemove != null && this.Manager != null)
            {
                if ( itemToRemove is BarItem toolItem)
                {
                    // Removing the item from the manager removes it from every menu and toolbar
                    // that links it, not only this one.
                    this.Manager.Items.Remove(toolItem);
                }
            }
        }

        //---------------------------------------------------------------------
        ///<summary>
        ///  Description : 
        ///  Gets the list of all managed menu items
        /// </summary>
        ///<param name="item">MenuItem to be added to the collection.</param>
        /// <returns>N/A</returns>
        /// 
        public ArrayList ListOfItems
        {
            get
            {
                // Returns a fresh snapshot of the linked items, so callers can change the menu
                // while iterating it.
                if (ItemLinks == null) return null;
                ArrayList retVal = new ArrayList();
                foreach (BarItemLink itemLink in ItemLinks)
                {
                    retVal.Add(itemLink.Item);
                }
                return retVal;
            }
        }

        /// <summary>
        /// Does nothing when there is no snapin context or no resource manager, so the links stay
        /// as they are.
        /// </summary>
        public void RemoveAll()
        {
            // Removal should be done on behalf of the resource cache so only remove
			// items that are not part of it
            IContext uriCreator = Siemens.Welrator.Hmi.Utah.Framework.UtahApplication.SnapinContext;
            IResourceManager mgr = null;
            if (uriCreator != null)
            {
                mgr = uriCreator.GetService(typeof(IResourceManager)) as IResourceManager;
            }
            if (mgr != null)
            {
                
                // Iterates a snapshot because Manager.Items.Remove also drops links from
                // ItemLinks. Any element that is not an IMenuItemResource throws a cast exception.
                foreach (IMenuItemResource item in this.ListOfItems)
                {
                    // Items without a command ID and items with non-global commands are removed
                    // from the manager; global commands stay registered, and only their links are
                    // cleared below.
                    if (item.CommandID == null || (item.CommandID != null && !mgr.IsGlobalCommand(item.CommandID)))
                    {
                        if (item is BarItem toolItem)
                        {
                            Manager.Items.Remove(toolItem);
                        }
                    }
                }
            
               
                if (this.ItemLinks != null)
                {
                    ClearLinks();
                }
            }
        }

        public event EventHandler PopupContextMenu;
        public Type CreatedForType 
		{
			get
			{
				return createdForType;
			}
			set
			{
				if(value != createdForType)
					createdForType = value;
			}
		}
        public event EventHandler PoppingUpContextMenu;

        //---------------------------------------------------------------------
        ///<summary>
        ///  Description : 
        ///  Used to provide or remove a visual line above the toolbar item
        /// </summary>
        ///<param name="position">The position of the toolbar item on the toolbar</param>
        ///<param name="state">If true, a line would be provided preceeding the toolbar
        /// item. Else, the line would be removed.</param>
        /// <returns>N/A</returns>
        /// 
        public void BeginGroup(int position, bool state)
        {
            // Positions outside 0 to Count-1 are ignored.
            if (position > -1)
            {
                if (position < this.ItemLinks.Count)
                {
                    this.ItemLinks[position].BeginGroup = state;
                }
            }
        }

        //---------------------------------------------------------------------
        ///<summary>
        ///  Description : 
        ///  Used to provide or remove a visual line above the toolbar item
        /// </summary>
        ///<param name="internalName">The internal name of the toolbar item on the toolbar</param>
        ///<param name="state">If true, a line would be provided preceeding the toolbar
        /// item. Else, the line would be removed.</param>
        /// <returns>N/A</returns>
        /// 
        public void BeginGroup(string internalName, bool state)
        {
            // Matches on the BarItem Name, not on ID, and changes only the first match.
            foreach (BarItemLink link in this.ItemLinks)
            {
                if (link.Item.Name == internalName)
                {
                    link.BeginGroup = state;
                    break;
                }
            }
        }

        public void ReleaseForced()
        {
            // Clears the exclusion flag permanently before releasing, so the menu is disposed
            // whatever its earlier setting.
            excludedFromRelease = false;
            Release();
        }

		//---------------------------------------------------------------------
        ///<summary>
        ///  Description : 
        ///  Gets or sets the default item of the menu
		/// </summary>
        ///<param name=""></param>
        /// <returns>IMenuItemResource</returns>
        /// 
        public IMenuItemResource DefaultItem
        {
            get
            {
                return defaultItem;
            }
            set
            {
                defaultItem = value;
            }
		}

        #region Private Members

        /////////////////////////////////////////////////////////////////////////
        // Private Member functions

        //---------------------------------------------------------------------
        private void SetAccessibleName()
        {
            if (this.SubControl != null && string.IsNullOrEmpty(this.SubControl.AccessibleName))
            {
                // Gives the popup control a fixed accessible name only when it has none.
                this.SubControl.AccessibleName = "PopupMenuBarControl";
            }
        }

        private void OnPopUp()
        {
            SetAccessibleName();

            // Order of events: PoppingUpContextMenu, then each MenuItemX or SubMenuItemX refreshes
            // itself, then PopupContextMenu. Handlers of the first event can still change the
            // items before they refresh.
            if (PoppingUpContextMenu != null)
            {
                PoppingUpContextMenu(this, new EventArgs());
            }
            // Only top-level links are visited; nested submenu items are left to their parent
            // SubMenuItemX.
            foreach (BarItemLink itemLink in ItemLinks)
            {
                if (itemLink.Item is MenuItemX item)
                {
                    item.OnContextPopup();
                }
                else if (itemLink.Item is SubMenuItemX mitem)
                {
                    mitem.OnContextPopup();
                }
            }
            if (PopupContextMenu != null)
            {
                PopupContextMenu(this, new EventArgs());
            }
        }

        //---------------------------------------------------------------------
        private bool RequiresBeginGroup(IResource item)
        {
            bool retVal = false;
            if (item is MenuItemX menuItem)
            {
                retVal = menuItem.BeginGroup;
            }
            else if (item is SubMenuItemX subMenuItem)
            {
                retVal = subMenuItem.BeginGroup;
            }
            return retVal;
        }
        private bool RequiresBeginGroup(IMenuItemResource itemToAdd)
        {
            if (itemToAdd == null)
            {
                // fail gracefully
                return false;
            }

            if (itemToAdd is MenuItemX toolItem)
            {
                return toolItem.BeginGroup;
            }
            if (itemToAdd is SubMenuItemX item)
            {
                return item.BeginGroup;
            }
            return false;
        }

        private void Register(IMenuItemResource itemToAdd)
        {
            if (itemToAdd is BarItem toolItem)
            {
                if (this.Manager == null)
                {
                    this.Manager = toolItem.Manager;
                }
                // An item already in the manager keeps its registration, and the ID-based removal
                // below is skipped.
                if (Manager.Items.Contains(toolItem))
                {
                    return;
                }
                // Any other manager item with the same non-empty ID is removed first, so one ID
                // maps to one item. Only the first such match is removed.
                RemoveItemWithSameIntName(itemToAdd);

                // special case where user adds instance at the action pane level, no manager;
                // not actually supported 
                if (toolItem.Manager == null)
                {
                    // Each side lends its manager to the other. When both are null nothing is
                    // assigned; the Valid checks keep callers from reaching this with both null.
                    toolItem.Manager = this.Manager;
                }
                else if (this.Manager == null)
                {
                    // user has created a contextmenu from action pane specifying no manager - get one
                    this.Manager = toolItem.Manager;
                }
            }
        }

        //---------------------------------------------------------------------
        private void RemoveItemWithSameIntName(IMenuItemResource itemToAdd)
        {
            BarItem toolItem = null;
            if ((itemToAdd.ID != null) && (itemToAdd.ID != string.Empty))
            {
                foreach (BarItem item in Manager.Items)
                {
                    if (item is IMenuItemResource menuItem)
                    {
                        if (menuItem.ID == itemToAdd.ID)
                        {
                            toolItem = item;
                            break;
                        }
                    }
                }
            }
            if (toolItem != null)
            {
                Manager.Items.Remove(toolItem);
            }

        }

        //---------------------------------------------------------------------
        private bool Valid(BarItem item)
        {
            // The menu needs a manager, either its own or the item's, because Register adopts
            // whichever one exists.
            if (this.ItemLinks == null) return false;
            if (Manager == null && item.Manager == null) return false;
            return true;
        }

        //---------------------------------------------------------------------
        private bool Valid( BarItem item, int position)
        {
            if (this.ItemLinks == null || position < 0) return false;
            if (Manager == null && item.Manager == null) return false;
            return true;
        }

        //---------------------------------------------------------------------
        private BarItemLink FindLink(int position)
        {
            BarItemLink retVal = null;
            if (this.ItemLinks != null)
            {
                int theCount = this.ItemLinks.Count;
                if (position < theCount)
                {
                    // Returns null at or past the end, which InsertItem receives as its reference
                    // link.
                    retVal = this.ItemLinks[position];
                }
            }
            return retVal;
        }

        //---------------------------------------------------------------------
        private bool LinkExisting(SubMenuItemX parent, BarItem itemToAdd)
        {
            bool retVal = false;
            foreach (BarItemLink link in parent.ItemLinks) 
            {
                if (link.Item == itemToAdd)
                {
                    retVal = true;
                    break;
                }
            }
            return retVal;
        }

        //---------------------------------------------------------------------
        private BarItem GetParent(string parentIntName)
        {
            BarItem retVal = SearchManagerItems(parentIntName);
            if (retVal != null)
            {
                return retVal;
            }
            // Manager items take precedence over this menu's links when IDs collide.
            retVal = SearchContextMenu(parentIntName, 
                ItemLinks);
            return retVal;
        }

        //---------------------------------------------------------------------
        private BarItem SearchManagerItems(string parentIntName)
        {
            if (this.Manager != null)
            {
                foreach (BarItem ii in Manager.Items)
                {
                    if (ii is IMenuItemResource menuItem)
                    {
                        if (menuItem.ID == parentIntName)
                        {
                            return ii;
                        }
                    }
                }
            }
            return null;
        }

        //---------------------------------------------------------------------
        private BarItem SearchContextMenu(string parentIntName,
            BarItemLinkReadOnlyCollection links)
        {
            BarItem retVal = null;
            if (links != null)
            {
                foreach (BarItemLink ii in links)
                {
                    if ( ii.Item is IMenuItemResource menuItem)
                    {
                        if (menuItem.ID == parentIntName)
                        {
                            retVal = ii.Item;
                            break;
                        }
                    }
                    // The search descends into each link that has child links and returns a
                    // match found there; otherwise later siblings are still checked.
                    if ((ii.Links != null) &&
                        (ii.Links.Count > 0))
                    {
                        BarItem found = SearchContextMenu(
                            parentIntName, ii.Links);
                        if (found != null)
                        {
                            return found;
                        }
                    }
                }
            }
            return retVal;
        }

        #endregion Private Members
    }
    #endregion

}
