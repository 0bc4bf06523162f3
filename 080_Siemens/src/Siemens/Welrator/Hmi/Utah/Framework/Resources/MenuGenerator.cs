/*
 * Builds DevExpress menu items, submenus, context menus and bar editors from an XML description
 * file and registers them with one shared bar manager taken from the context. The file name comes
 * from the last segment of a ResourceManager's base name, and localized values come from that same
 * manager. The XML-driven Generate runs in a fixed order: get the bar manager, reset the working
 * lists, create context menus, create command items, create bar editors, attach items whose parent
 * appeared later, then merge the results and add the workbench's static item. Each item is built
 * through the CurrentItem property, whose kind follows the itemIsSubmenuParent flag. Attach must
 * run first, because nearly every step reads services from the stored context.
 */
using System;
using System.Resources;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Xml;
using System.Drawing.Drawing2D;
using System.Collections;
using System.Windows.Forms;

using System.Linq;

using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Bar;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using Siemens.Welrator.Hmi.Utah.Framework;
using DevExpress.XtraBars.ToolbarForm;
using DevExpress.XtraBars;
using ContextMenuX = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.ContextMenuX;

namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
    /// <summary>
    /// DevExpress implementation of IMenuGenerator interface
    /// </summary>
    [UtahSnapInServiceAttribute]
    [UtahGlobalAttribute]
    public class MenuGenerator : IMenuGenerator, IResourceGenerator, ILoadable
    {
        #region Generation of IResource based menu items
        #region Declarations

        /// <summary>
        /// Resource manager for the current Generate call. Its base name gives the XML file name,
        /// and its entries give localized property values looked up by keys of the form
        /// "internalName.PropertyName".
        /// </summary>
        private System.Resources.ResourceManager resourceManager;
        /// <summary>
        /// Context stored by Attach. It supplies the workbench frame, the bar manager creator and
        /// the customization service, so it must be set before any Generate call.
        /// </summary>
        private IContext context;
        /// <summary>
        /// Maps a parent internal name to an ArrayList of items that could not be attached when
        /// they were created. Items with no parent name at all are stored under the key
        /// "LostAndFound".
        /// </summary>
        Hashtable itemsWithoutParents;
        /// <summary>
        /// Scratch list used by StoreItemsWithoutParents while it rebuilds one table entry.
        /// </summary>
        ArrayList itemsList;
        /// <summary>
        /// Result list of the XML Generate: context menus are added first as they are created, and
        /// MergeLists appends the newly added items afterwards.
        /// </summary>
        ArrayList menus;
        /// <summary>
        /// Context menus created so far. Initialize creates this list but never clears it, so menus
        /// from earlier Generate calls can still be found as parents and still count as duplicates.
        /// </summary>
        ArrayList createdContextMenus;
        /// <summary>
        /// Items added to the bar manager for the first time during the current call; items that
        /// already existed are not recorded here.
        /// </summary>
        ArrayList resourcesToReturn;
        /// <summary>
        /// Context menu being built from the current ContextMenu node; it is reset to null before
        /// each node.
        /// </summary>
        ContextMenuX contextMenu;
        /// <summary>
        /// Context used to connect command handlers. Generate sets it at the start and clears it
        /// before returning, on both the success path and the error path.
        /// </summary>
        IContext commandContext;
        private XmlDataSupplier reader;
        private PropertyConverter propertyConverter;
        /// <summary>
        /// Shared bar manager obtained from the bar manager creator service. Items and context
        /// menus are registered with it, and existing items are searched in it.
        /// </summary>
        BarManagerX barManager;

        /// <summary>
        /// itemIsSubmenuParent decides whether CurrentItem yields a SubMenuItemX or a MenuItemX.
        /// itemAlreadyExists is set by GetItemIfExists and decides whether an item gets common
        /// properties and a new connection, or is only attached to its parent again.
        /// </summary>
        private bool itemIsSubmenuParent, itemAlreadyExists;
        /// <summary>
        /// Backing fields for CurrentItem. Callers set both to null before each new item so that
        /// the next read of CurrentItem creates a fresh object.
        /// </summary>
        SubMenuItemX subMenuItemX;
        MenuItemX menuItemX;

        /// <summary>
        /// Lazily created helper that returns the link collection, and an enumerator over it, for
        /// each supported parent type.
        /// </summary>
        private CollectionHelper DevXCollection
        {
            get
            {
                if (devXCollection == null)
                {
                    devXCollection = new CollectionHelper();
                }
                return devXCollection; ;
            }
        }
        CollectionHelper devXCollection;

        /// <summary>
        /// The item under construction. The getter returns the cached field of the kind selected by
        /// itemIsSubmenuParent and creates it on first access, so reading it just after both fields
        /// were set to null creates a new, empty item. The setter stores the value in the field
        /// that matches its runtime type and ignores values of any other type.
        /// </summary>
        private object CurrentItem
        {
            get
            {
                if (itemIsSubmenuParent)
                {
                    if (subMenuItemX == null)
                    {
                        subMenuItemX = new SubMenuItemX(this);
                    }
                    return subMenuItemX;
                }
                else
                {
                    if (menuItemX == null)
                    {
                        menuItemX = new MenuItemX(this);
                    }
                    return menuItemX;
                }
            }
            set
            {
                SubMenuItemX sm = value as SubMenuItemX;
                if (sm != null)
                {
                    subMenuItemX = sm;
                    return;
                }
                else
                {
                    MenuItemX mm = value as MenuItemX;
                    if (mm != null)
                    {
                        menuItemX = mm;
                    }
                }
            }
        }

        /// <summary>
        /// Reads or writes the BarManager of CurrentItem when that item is a BarItem, and returns
        /// null otherwise. The setter assigns only when the new manager differs from the current
        /// one.
        /// </summary>
        private DevExpress.XtraBars.BarManager CurrentItemManager
        {
            get
            {
                BarItem menuItem = CurrentItem as BarItem;

                if (CurrentItem != null && CurrentItem is BarItem)
                {
                    return menuItem.Manager;
                }
                return null;
            }
            set
            {
                BarItem menuItem = CurrentItem as BarItem;

                if (CurrentItem != null && CurrentItem is BarItem &&
                    value != menuItem.Manager)
                {
                    menuItem.Manager = value;
                }
            }
        }

        /// <summary>
        /// Gets Mainmenu Name
        /// </summary>
        public string MainMenuInternalName
        {
            get { return mainMenuInternalName; }
        }
        /// <summary>
        /// Parent name that CheckMainParents maps, ignoring case, to the workbench toolbar control
        /// instead of to a context menu.
        /// </summary>
        private const string mainMenuInternalName = "MainMenu";
        /// <summary>
        /// Setting key under which StoreCommonActiveFrames reads the cached user configuration.
        /// </summary>
        private string commonActiveFramesName = "CommonActiveFrames";
        /// <summary>
        /// XML tag whose nodes each hold the name of one common active frame in their inner text.
        /// </summary>
        private string commonActiveFrameNodeName = "CommonActiveFrame";

        #endregion //Declarations
        
        #region Construction

        /// <summary>
        /// Only the property converter is created here. The bar manager, the working lists and the
        /// reader are set up during the first Generate call.
        /// </summary>
        public MenuGenerator()
        {
            propertyConverter = new PropertyConverter();
        }
        #endregion //Construction


        #region IMenuGenerator Members


        /// <summary>
        /// Remove menu item based on its name.
        /// </summary>
        /// <param name="name"></param>
        public void Remove(string name, Type destinationID)
        {
            // Searches the bar manager's items first, matching by IResource ID. Only when no item
            // matches does it search the bars, so each call removes at most one object. Nothing
            // happens while the bar manager has not been obtained.
            BarItem itemToRemove = null;
            Bar barToRemove = null;

            if (barManager != null)
            {
                // Items
                foreach (System.Object o in barManager.Items)
                {
                    if (o is IResource &&
                         ((IResource)o).ID == name)
                    {
                        itemToRemove = (BarItem)o;
                        break;
                    }
                }
                if (itemToRemove != null)
                {
                    barManager.Items.Remove(itemToRemove);
                }
                else
                {
                    foreach (System.Object o in barManager.Bars)
                    {
                        if (o is IResource &&
                             ((IResource)o).ID == name)
                        {
                            barToRemove = (Bar)o;
                            break;
                        }
                    }
                    if (barToRemove != null &&
                         barManager.Bars.Contains(barToRemove))
                    {
                        // A removed bar is also disposed, while a removed item is only taken out
                        // of the Items collection.
                        barManager.Bars.RemoveAt(barManager.Bars.IndexOf(barToRemove));
                        if (barToRemove != null)
                        {
                            barToRemove.Dispose();
                        }
                    }
                }
            }
        }

        public void Remove(IResource target)
        {
        }

        /// <summary>
        /// Generate menu handles loading XML
        /// </summary>
        public IResource[] Generate(IContext commandContext, System.Resources.ResourceManager rm, DataSet dataSet)
        {
            // The XML path runs only when dataSet is null. When a data set is passed, the method
            // returns null and leaves every field unchanged.
            if (dataSet != null)
            {
                return null;
            }
            this.commandContext = commandContext;
            resourceManager = rm;
            try
            {
                // The order matters. The bar manager must exist before items are looked up or
                // added. Context menus must exist before command items so those items can find
                // them as parents. The late-parent pass must follow all item creation.
                GetBarManagerDetails();
                Initialize();
                DispatchItems();
                LastChanceForItemsAndParents();

                MergeLists();
                AddStaticItem();

                // The array holds context menus first, then the newly added items. Existing items
                // that were only attached again are not included.
                IResource[] resx = (IResource[])menus.ToArray(typeof(IResource));
                this.commandContext = null;
                return resx;
            }
            catch (Exception exc)
            {
                // Any exception thrown by the steps above is logged, and the caller gets null
                // instead of a partial array.
                ErrorService.AddMessageToLogFile(this, exc);
                this.commandContext = null;
                return null;
            }
        }

        /// <summary>
        /// Clears menus, resourcesToReturn and itemsWithoutParents for a new call, creating each
        /// one on first use. createdContextMenus is only created here and keeps its entries across
        /// calls.
        /// </summary>
        private void Initialize()
        {
            if (menus == null)
            {
                menus = new ArrayList();
            }
            else
            {
                menus.Clear();
            }
            if (resourcesToReturn == null)
            {
                resourcesToReturn = new ArrayList();
            }
            else
            {
                resourcesToReturn.Clear();
            }
            if (createdContextMenus == null)
            {
                createdContextMenus = new ArrayList();
            }
            if (itemsWithoutParents == null)
            {
                itemsWithoutParents = new Hashtable();
            }
            else
            {
                itemsWithoutParents.Clear();
            }
        }

        /// <summary>
        /// Merge 2 lists contatining DevExpress components that they
        /// are already positioned already in the manager.
        /// </summary>
        private void MergeLists()
        {
            // Appends the newly added items after the context menus, which
            // SetContextMenuLocalizablePropertiesFromResx already placed in menus.
            if (resourcesToReturn == null)
            {
                return;
            }
            foreach (IResource shownResource in resourcesToReturn)
            {
                menus.Add(shownResource);
            }
        }

        private void DispatchItems()
        {
            // Nothing is generated when no resource manager was passed. In that case menus stays
            // empty and Generate returns an empty array.
            if (resourceManager != null)
            {
                // Example: a base name of "Snap.Resources.Tools" yields "Tools.xml", and that same
                // file name is used for context menus, commands, editors and frames.
                string xmlFilePath = FileNameFromResourceManager();

                reader = new XmlDataSupplier();
                HandleContextMenus(xmlFilePath, reader);

                HandleMenuItems(xmlFilePath, reader);

                HandleBarEditors(xmlFilePath, reader);

                StoreCommonActiveFrames(xmlFilePath, reader);
            }
        }

        /// <summary>
        /// Collects the distinct inner texts of the CommonActiveFrame nodes into the list read from
        /// the cached user setting. It uses a new list when the setting is missing or the
        /// customization service is unavailable.
        /// </summary>
        private void StoreCommonActiveFrames(string fileName, XmlDataSupplier reader)
        {
            XmlNodeList renameList = reader.GetNodesWithTagName(fileName, commonActiveFrameNodeName);
            if (renameList != null)
            {
                ArrayList foundCommonActiveFrames = null;
                if (CustomizationService != null)
                {
                    // The setting is read only when the customization service resolves. The result
                    // is cast to ArrayList, so any other stored type makes this cast throw.
                    foundCommonActiveFrames = (ArrayList)CachedSettingsHelper.GetSetting(CustomizationTypes.UserCfg, commonActiveFramesName, context);
                }

                foreach (XmlNode node in renameList)
                {
                    if (foundCommonActiveFrames == null)
                    {
                        foundCommonActiveFrames = new ArrayList();
                    }
                    // Names already in the list are skipped, so a frame listed twice in the XML,
                    // or already present in the setting, appears once.
                    if (!foundCommonActiveFrames.Contains(node.InnerText))
                    {
                        foundCommonActiveFrames.Add(node.InnerText);
                    }
                }
            }
        }

        /// <summary>
        /// Resolved from the context on first access and cached. While the context is null or the
        /// service is not registered, it stays null and is looked up again on the next access.
        /// </summary>
        private ICustomizationService CustomizationService
        {
            get
            {
                if (customizationService == null &&
                     context != null)
                {
                    customizationService = context.GetService(typeof(ICustomizationService)) as ICustomizationService;
                }
                return customizationService;
            }
        }

        private ICustomizationService customizationService;

        /// <summary>
        /// Returns the last dot-separated segment of the base name with ".xml" appended. A base
        /// name with no dots is used whole. The result is an empty string when there is no resource
        /// manager or the base name is empty.
        /// </summary>
        private string FileNameFromResourceManager()
        {
            string fileName = string.Empty;
            string[] splitNames = null;
            if (resourceManager == null)
            {
                return fileName;
            }
            if (resourceManager.BaseName != string.Empty)
            {
                splitNames = resourceManager.BaseName.Split('.');
            }
            if (splitNames != null && splitNames.Length > 0)
            {
                fileName = splitNames[splitNames.Length - 1] + ".xml";
            }
            return fileName;
        }

        /// <summary>
        /// Returns the resource manager's full base name, or an empty string when there is no
        /// resource manager.
        /// </summary>
        private string FullTypeNameFromResourceManager()
        {
            string fileName = string.Empty;
            if (resourceManager != null)
            {
                fileName = resourceManager.BaseName;
            }
            return fileName;
        }

        /// <summary>
        /// For the items that were added before their parent nodes, 
        /// check whether their parent node exist yet (to be possibly added by the end). 
        /// If so, call AttachParentAndChild.
        /// Only top level ***may be*** handled by this call.
        /// </summary>
        private void LastChanceForItemsAndParents()
        {
            // Works from a clone of the pending table, so entries can be removed from the original
            // while the clone is still being read.
            Hashtable clonedItemsWithotParents = null;
            
            if(itemsWithoutParents != null)
            {
                clonedItemsWithotParents = (Hashtable)itemsWithoutParents.Clone();
            }
            else
            {
                return;
            }

            // Only SubMenuItemX objects already in the bar manager can take pending children,
            // matched by Name against the table keys. Example: if "Save" named the parent "File"
            // before the "File" submenu existed, it waits under "File". Here it is attached, and
            // the "File" key is dropped. Keys matching no submenu, such as "LostAndFound", remain
            // in the table.
            foreach (object o in barManager.Items)
            {
                SubMenuItemX sm = o as SubMenuItemX;
                if (sm != null)
                {
                    string intName = sm.Name;
                    if (intName != null && intName != string.Empty &&
                         clonedItemsWithotParents.Contains(intName) &&
                         clonedItemsWithotParents[intName] != null)
                    {
                        foreach (IResource child in (ArrayList)clonedItemsWithotParents[intName])
                        {
                            AttachParentAndChild(sm, child);
                        }
                        // destination buttons were added at the end : remove them from hashtable
                        itemsWithoutParents.Remove(intName);
                    }
                }
            }
        }

        /// <summary>
        /// Start the process of generating menus, toolbars. 
        /// Load data using DataSupplier class. From the DataSupplier class,
        /// objects that are needed for node creation are passed by methods.
        /// </summary>
        private void HandleMenuItems(string fileName, XmlDataSupplier reader)
        {
            // Processes every command node in document order. Both CurrentItem fields are cleared
            // first, so each node either finds its own existing item or builds a new one.
            XmlNodeList navigationNodeList;
            navigationNodeList = reader.FilterNodes(fileName, "command");

            if (navigationNodeList != null)
            {
                foreach (XmlNode navigationNode in navigationNodeList)
                {
                    subMenuItemX = null;
                    menuItemX = null;

                    string internalName = GetInnerTextFromNode(navigationNode, "internalname");
                    SetNewlyAddedItem(navigationNode, reader, internalName);
                }
            }
            // After all commands have been processed, the workbench toolbar control is connected
            // to the command context. This assumes the frame service is registered and that its
            // toolbar control is a ToolbarFormControlX.
            IWorkbenchFrame workbenchFrame = (IWorkbenchFrame)context.GetService(typeof(IWorkbenchFrame));
            ToolbarFormControlX controlX = workbenchFrame.ToolbarControl as ToolbarFormControlX;
            controlX.ConnectToolBar(commandContext);
        }

        /// <summary>
        /// Lazily created property setter, shared by item creation here and by EditorCreator.
        /// </summary>
        private PropertySetter PropSetter
        {
            get
            {
                if (propertySetter == null)
                {
                    propertySetter = new PropertySetter();
                }
                return propertySetter;
            }
        }
        private PropertySetter propertySetter;

        /// <summary>
        /// Delegates editor creation from the same XML file to EditorCreator. The creator works on
        /// the shared bar manager and uses the same resource manager and property setter.
        /// </summary>
        private void HandleBarEditors(string fileName, XmlDataSupplier reader)
        {
            EditorCreator creator = new EditorCreator(barManager);
            creator.HandleBarEditors(fileName, reader, resourceManager, PropSetter);
        }

        /// <summary>
        /// Creates Menu item or SubMenu item depending on the sub tag in XML. 
        /// </summary>
        private void SetNewlyAddedItem(XmlNode node, XmlDataSupplier reader, string internalName)
        {
            // The submenu flag must be set before SetButton, because SetButton creates a new item
            // of the kind the flag selects.
            SetSubmenuParentFlag(node, reader);

            SetButton(node, internalName);

            PropertySetter setter = new PropertySetter();

            // Common properties from the command node are applied only to new items, so an item
            // found in the bar manager keeps the values it already has.
            if (!itemAlreadyExists)
            {
                PropSetter.AddCommonProperties(node, CurrentItem, CurrentItem.GetType());
            }

            XmlNode ui = reader.ExtractNodeFromNode(node, "ui");

            // A command node without a ui/menuitem element gets no manager and no resx properties,
            // and is neither added nor attached.
            if (ui != null)
            {
                XmlNode menuItem = reader.ExtractNodeFromNode(ui, "menuitem");

                if (menuItem != null)
                {
                    XmlElement menuItemElement = menuItem as XmlElement;
                    if (menuItemElement != null)
                    {
                        XmlNodeList nodeList = menuItemElement.GetElementsByTagName("BarId");

                        // The bar item Id is overridden only when exactly one BarId element
                        // exists. Its text must parse as an integer; otherwise Convert throws, and
                        // Generate logs the error and returns null.
                        if (nodeList.Count == 1)
                        {
                            ((BarItem)CurrentItem).Id = Convert.ToInt32(nodeList[0].InnerText);
                        }
                    }

                    // The item is registered with the shared bar manager before its resx and
                    // non-localizable properties are filled in.
                    CurrentItemManager = barManager;

                    // Resx values are looked up by the item's Name, so the Name must already be
                    // set at this point, either by the common properties or on the existing item.
                    PropSetter.SetPropertiesFromResxFile(InternalNameOfItem(CurrentItem), CurrentItem, resourceManager);

                    PropSetter.SetNonLocalizableProperties(menuItem, CurrentItem);

                    SetCaptionIfRequired(InternalNameOfItem(CurrentItem));

                    // New items are added to the bar manager, connected, recorded and attached.
                    // Existing items are only attached to their parent again.
                    if (!itemAlreadyExists)
                    {
                        ConnectAndAdd();
                    }
                    else
                    {
                        SimplyAdd();
                    }
                }
            }
        }

        /// <summary>
        /// Uses the internal name as the caption only when both the BarItem Caption and the
        /// IResource Text are empty, so a menu entry is never left without visible text.
        /// </summary>
        private void SetCaptionIfRequired(string intName)
        {
            BarItem itemX = CurrentItem as BarItem;
            if (itemX != null)
            {
                IResource resourceItem = itemX as IResource;
                if (resourceItem != null &&
                     string.IsNullOrEmpty(itemX.Caption) &&
                     string.IsNullOrEmpty(resourceItem.Text))
                {
                    // no text/caption, only name for the action/item in menu/toolbar
                    itemX.Caption = intName;
                }
            }
        }

        /// <summary>
        /// When menus already has entries, only a context menu is accepted as the parent. When
        /// menus is empty, any parent found by CheckMainParents is accepted, including the main
        /// menu toolbar control.
        /// </summary>
        private void ConnectIfContextMenuChild(IResource res)
        {
            if (menus != null && menus.Count > 0)
            {
                string parentInternalName = ParentInternalNameOfItem(res);
                if (parentInternalName != null && !parentInternalName.Equals(string.Empty))
                {
                    ContextMenuX contextMenu = CheckMainParents(parentInternalName) as ContextMenuX;
                    if (contextMenu != null)
                    {
                        AttachParentAndChild(contextMenu, res);
                    }
                }
            }
            else
            {
                string parentInternalName = ParentInternalNameOfItem(res);
                if (parentInternalName != null && !parentInternalName.Equals(string.Empty))
                {
                    object parent = CheckMainParents(parentInternalName);
                    if (parent != null)
                    {
                        AttachParentAndChild(parent, res);
                    }
                }
            }
        }

        /// <summary>
        /// Reuses the bar item that already has this internal name as its ID. When none exists, it
        /// creates a new item of the kind chosen by itemIsSubmenuParent.
        /// </summary>
        private void SetButton(XmlNode node, string internalName)
        {
            BarItem existingItem = GetItemIfExists(internalName);

            SetNewButtonState(existingItem);
        }

        private void SetNewButtonState(BarItem existingItem)
        {
            if (existingItem != null)
            {
                CurrentItem = existingItem;
            }
            else
            {
                if (itemIsSubmenuParent)
                {
                    CurrentItem = new SubMenuItemX(this) as object;
                }
                else
                {
                    CurrentItem = new MenuItemX(this) as object;
                }
            }
        }

        /// <summary>
        /// Returns an empty string when no reader exists yet; DispatchItems creates the reader
        /// before any command node is read.
        /// </summary>
        private string GetInnerTextFromNode(XmlNode node, string intName)
        {
            string internalName = string.Empty;
            if (reader != null)
            {
                internalName = reader.ExtractInnerTexFromNode(node, intName);
            }
            return internalName;
        }

        /// <summary>
        /// Returns the first bar item that implements IMenuItemResource and whose IResource ID
        /// equals the internal name, and records a match in itemAlreadyExists.
        /// </summary>
        private BarItem GetItemIfExists(string internalName)
        {
            BarItem existingItem = null;
            if (string.Empty != internalName)
            {
                itemAlreadyExists = false;

                foreach (BarItem x in barManager.Items)
                {
                    if (x is IMenuItemResource && ((IResource)x).ID == internalName)
                    {
                        existingItem = x;
                        itemAlreadyExists = true;
                        break;
                    }
                }
            }
            return existingItem;
        }

        /// <summary>
        /// Checks <Submenu> element to see whether an element is 
        /// a parent item or not.
        /// </summary>
        private void SetSubmenuParentFlag(XmlNode node, XmlDataSupplier reader)
        {
            // The flag is cleared first so it never carries over from the previous node. It
            // becomes true only when the ui/menuitem/submenu text equals "true" in any letter
            // case.
            itemIsSubmenuParent = false;
            XmlNode uiNode = reader.ExtractNodeFromNode(node, "ui");
            if (uiNode != null)
            {
                XmlNode menuItemNode = reader.ExtractNodeFromNode(uiNode, "menuitem");
                if (menuItemNode != null)
                {
                    XmlNode subMenuNode = reader.ExtractNodeFromNode(menuItemNode, "submenu");
                    if (subMenuNode != null && subMenuNode.InnerText.ToLower(XmlDataSupplier.InvariantCultureInfo).Equals("true"))
                    {
                        itemIsSubmenuParent = true;
                    }
                }
            }
        }

        /// <summary>
        /// Add newly created item into the coll
        /// </summary>
        private void SimplyAdd()
        {
            // Attaches an existing item to the parent named by its ParentInternalName, without
            // adding it to the bar manager or to the returned list again.
            object itemX = CurrentItem;
            AddItemToParent(itemX as IResource, ParentInternalNameOfItem(itemX));
        }

        private void ConnectAndAdd()
        {
            // Items with an empty Name are dropped: they are not added, connected, returned or
            // attached. Otherwise the steps run in this order: add to the bar manager, connect the
            // command, record for return, attach to the parent.
            object itemX = CurrentItem;
            if (itemX != null)
            {
                if (!String.IsNullOrEmpty(InternalNameOfItem(itemX)))
                {
                    barManager.Items.Add(itemX as BarItem);

                    ConnectCurrentItem(itemX);

                    resourcesToReturn.Add(itemX as IResource);

                    string parentInternalName = ParentInternalNameOfItem(itemX);

                    AddItemToParent(itemX as IResource, parentInternalName);
                }
                else
                {
                    itemX = null;
                }
            }
        }

        /// <summary>
        /// Finds a BarX whose BarName matches, ignoring case. Returns null when there is no bar
        /// manager or no bar matches.
        /// </summary>
        private BarX GetToolBar(string toolBarName)
        {
            if (barManager != null)
            {
                foreach (Bar bar in barManager.Bars)
                {
                    BarX barX = bar as BarX;
                    if (barX != null && barX.BarName.Equals(toolBarName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return barX;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Connect command handler
        /// CommandID is supposed to be set before
        /// </summary>
        private void ConnectCurrentItem(object o)
        {
            // Passes the command context to whichever item kind is given; objects of other types
            // are left alone.
            MenuItemX miX = o as MenuItemX;
            if (miX != null)
            {
                miX.ConnectMenuItem(commandContext);
            }
            else
            {
                SubMenuItemX sm = o as SubMenuItemX;
                if (sm != null)
                {
                    sm.ConnectMenuItem(commandContext);
                }
            }
        }

        /// <summary>
        /// Returns the Name of a MenuItemX or SubMenuItemX, and an empty string for null or any
        /// other type.
        /// </summary>
        private string InternalNameOfItem(object o)
        {
            if (o == null)
            {
                return string.Empty;
            }
            MenuItemX miX = o as MenuItemX;

            if (miX != null)
            {
                return miX.Name;
            }
            SubMenuItemX sm = o as SubMenuItemX;
            if (sm != null)
            {
                return sm.Name;
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns the ParentInternalName of a MenuItemX or SubMenuItemX, and an empty string for
        /// null or any other type, which sends the item to the "LostAndFound" entry.
        /// </summary>
        private string ParentInternalNameOfItem(object o)
        {
            if (o == null)
            {
                return string.Empty;
            }
            MenuItemX miX = o as MenuItemX;

            if (miX != null)
            {
                return miX.ParentInternalName;
            }
            SubMenuItemX sm = o as SubMenuItemX;
            if (sm != null)
            {
                return sm.ParentInternalName;
            }
            return string.Empty;
        }

        /// <summary>
        /// An empty parent name stores the item under "LostAndFound". A name that resolves to the
        /// main menu or to a known context menu attaches the item now. Any other name stores the
        /// item under that name until LastChanceForItemsAndParents runs.
        /// </summary>
        private void AddItemToParent(IResource itemX, string parentInternalName)
        {
            if (parentInternalName == string.Empty)
            {
                StoreItemsWithoutParents(ref itemX, "LostAndFound");
                return;
            }

            object parent = CheckMainParents(parentInternalName);

            if (parent != null)
            {
                AttachParentAndChild(parent, itemX);
            }
            else
            {
                StoreItemsWithoutParents(ref itemX, parentInternalName);
            }

        }

        /// <summary>
        /// Takes out the existing list for the key, adds the item and puts the list back. The table
        /// therefore holds one list per parent name, with items in arrival order. A null item is
        /// ignored.
        /// </summary>
        private void StoreItemsWithoutParents(ref IResource itemX, string parentPath)
        {
            if (itemX == null || itemsWithoutParents == null)
            {
                return;
            }
            itemsList = new ArrayList();
            if (itemsWithoutParents.Contains(parentPath))
            {
                itemsList = ((ArrayList)itemsWithoutParents[parentPath]);
                itemsWithoutParents.Remove(parentPath);
            }
            itemsList.Add(itemX);
            itemsWithoutParents.Add(parentPath, itemsList);
        }

        /// <summary>
        /// Checks ItemLinks for the parent object whether the particular child is 
        /// already added to the ItemLinks.
        /// </summary>
        /// <param name="o">ToolbarFormControl, Bar, etc...</param>
        /// <param name="itemX">item to add</param>
        private void AttachParentAndChild(object o, IResource itemX)
        {
            // If the parent already has a link to this item, only that link's BeginGroup is
            // refreshed, so repeated calls never create duplicate links. Otherwise ItemPositioner
            // chooses an index, and the item is inserted before the link at that index, or
            // appended when the index lies past the end.
            int count = 0;

            IEnumerator itemCollectionEnum = DevXCollection.GetItemCollectionEnumerator(o, ref count);

            BarItemLinkCollection items = DevXCollection.GetItemCollection(o);

            BarItemLink linkToAddNextTo = null;
            foreach (BarItemLink bl in items)
            {
                if (bl.Item == itemX)
                {
                    linkToAddNextTo = bl;
                    break;
                }
            }

            if (linkToAddNextTo == null)
            {
                ItemPositioner posNumber = new ItemPositioner();
                int position = posNumber.GetRightPosition(itemCollectionEnum, itemX, count, items);
                BarItemLink linkx = GetBarItemLink(o, position);

                AddItemToParentCollection(o, itemX, linkx);
            }
            else
            {
                SetBeginGroup(linkToAddNextTo);
            }
        }

        /// <summary>
        /// Handles Bar, ToolbarFormControl, SubMenuItemX and PopupMenu parents, tested in that
        /// order. Toolbar control title links receive the item cast as BarSubItem. Any other parent
        /// type gets no link.
        /// </summary>
        private void AddItemToParentCollection(object o, IResource itemX, BarItemLink link)
        {
            BarItemLink justAdded = null;
            if (link == null)
            {
                Bar bar = o as Bar;
                if (bar != null)
                {
                    justAdded = bar.AddItem(itemX as BarItem);
                }
                else
                {
                    ToolbarFormControl tfControl = o as ToolbarFormControl;
                    if (tfControl != null)
                    {
                        justAdded = tfControl.TitleItemLinks.Add(itemX as BarSubItem);
                    }
                    else
                    {
                        SubMenuItemX subItem = o as SubMenuItemX;
                        if (subItem != null)
                        {
                            justAdded = subItem.AddItem(itemX as BarItem);
                        }
                        else
                        {
                            PopupMenu pMenu = o as PopupMenu;
                            if (pMenu != null)
                            {
                                justAdded = pMenu.AddItem(itemX as BarItem);
                            }
                        }
                    }
                }
            }
            else
            {
                Bar bar = o as Bar;
                if (bar != null)
                {
                    justAdded = bar.InsertItem(link, itemX as BarItem);
                }
                else
                {
                    ToolbarFormControl tfControl = o as ToolbarFormControl;
                    if (tfControl != null)
                    {
                        justAdded = tfControl.TitleItemLinks.Insert(link, itemX as BarSubItem);
                    }
                    else
                    {
                        SubMenuItemX subItem = o as SubMenuItemX;
                        if (subItem != null)
                        {
                            justAdded = subItem.InsertItem(link, itemX as BarItem);
                        }
                        else
                        {
                            PopupMenu pMenu = o as PopupMenu;
                            if (pMenu != null)
                            {
                                justAdded = pMenu.InsertItem(link, itemX as BarItem);
                            }
                        }
                    }
                }
            }

            // The new link takes BeginGroup, MostRecentlyUsed and the name from its item, with the
            // name set last.
            if (justAdded != null)
            {
                SetBeginGroup(justAdded); 
                SetMostRecentlyUsed(justAdded);
                SetInternalName(justAdded);
            }
        }

        /// <summary>
        /// Adds the workbench's static item to the title links once per generator instance. When
        /// the frame service is missing, isStaticItemAdd stays false and the next Generate tries
        /// again.
        /// </summary>
        private void AddStaticItem()
        {
            if (!isStaticItemAdd)
            {
                IWorkbenchFrame workbenchFrame = context.GetService(typeof(IWorkbenchFrame)) as IWorkbenchFrame;

                if (workbenchFrame != null)
                {
                    workbenchFrame.ToolbarControl.TitleItemLinks.Add(workbenchFrame.StaticItem);
                    isStaticItemAdd = true;
                }
            }
        }

        private bool isStaticItemAdd;

        #region Settors to Items just added to Collections
        /// <summary>
        /// Internalname property should be set at very last stage because that name
        /// would be used for obtaining a state value of the node just added.
        /// </summary>
        private void SetInternalName(BarItemLink justAdded)
        {
            // Only MenuItemX and SubMenuItemX items set the link's GalleryBarItemName; links to
            // other items are left unchanged.
            if (justAdded != null && justAdded.Item != null)
            {
                SubMenuItemX subItem = justAdded.Item as SubMenuItemX;
                if (subItem != null)
                {
                    justAdded.GalleryBarItemName = subItem.InternalName;
                }
                else
                {
                    MenuItemX mm = justAdded.Item as MenuItemX;
                    if (mm != null)
                    {
                        justAdded.GalleryBarItemName = mm.InternalName;
                    }
                }
            }
        }

        private void SetMostRecentlyUsed(BarItemLink justAdded)
        {
            // Copies the MostRecentlyUsed value of a MenuItemX or SubMenuItemX to its link; other
            // item types leave the link unchanged.
            if (justAdded != null && justAdded.Item != null)
            {
                SubMenuItemX subItem = justAdded.Item as SubMenuItemX;
                if (subItem != null)
                {
                    justAdded.MostRecentlyUsed = subItem.MostRecentlyUsed;
                }
                else
                {
                    MenuItemX mm = justAdded.Item as MenuItemX;
                    if (mm != null)
                    {
                        justAdded.MostRecentlyUsed = mm.MostRecentlyUsed;
                    }
                }
            }
        }

        private void SetBeginGroup(BarItemLink justAdded)
        {
            // Also runs on a link that already exists, so an item attached again passes its
            // current BeginGroup value on to the link.
            if (justAdded == null || justAdded.Item == null)
            {
                return;
            }
            SubMenuItemX subItem = justAdded.Item as SubMenuItemX;
            if (subItem != null)
            {
                justAdded.BeginGroup = subItem.BeginGroup;
            }
            else
            {
                MenuItemX mm = justAdded.Item as MenuItemX;
                if (mm != null)
                {
                    justAdded.BeginGroup = mm.BeginGroup;
                }
            }
        }
        #endregion //Settors to Items just added to Collections

        /// <summary>
        /// Get the link at a certain position to be able to add the item.
        /// </summary>
        private BarItemLink GetBarItemLink(object o, int position)
        {
            // Returns the link at the position, or null when the position is at or past the end.
            // Example: with 3 links, position 2 returns the third link and position 3 returns
            // null, which makes the caller append the item.
            BarItemLink link = null;
            BarItemLinkCollection c = DevXCollection.GetItemCollection(o);
            if (c != null)
            {
                int count = c.Count;

                if (position + 1 <= count)
                {
                    link = c[position];
                }
            }
            return link;
        }

        private object CheckMainParents(String parent)
        {
            // "MainMenu" in any letter case yields the workbench toolbar control. Other names are
            // compared, ignoring case, with the internal names of context menus created so far,
            // including menus from earlier calls. Null means no match.
            if (parent.Equals(MainMenuInternalName, StringComparison.InvariantCultureIgnoreCase))
            {
                return GetMainMenuControlBar();
            }
            else
            {
                foreach (object o in createdContextMenus)
                {
                    if (o is ContextMenuX && parent.Equals(((ContextMenuX)o).InternalName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return o;
                    }
                }
            }
            return null;
        }
        
        private ToolbarFormControl GetMainMenuControlBar()
        {
            // Returns null when the workbench frame service is not registered in the context.
            IWorkbenchFrame form = context.GetService(typeof(IWorkbenchFrame)) as IWorkbenchFrame;
            if (form != null)
            {
                return form.ToolbarControl;
            }
            return null;
        }

        #region context menu handling

        /// <summary>
        /// Handle context menus based on the file name and xml reader
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="reader"></param>
        private void HandleContextMenus(string fileName, XmlDataSupplier reader)
        {
            // Each ContextMenu node is first built into a fresh menu, then localized, or disposed
            // when its internal name is already taken.
            XmlNodeList contextMenuNodeList;
            contextMenuNodeList = reader.FilterNodes(fileName, "ContextMenu");
            if (contextMenuNodeList != null)
            {
                foreach (XmlNode navigationNode in contextMenuNodeList)
                {
                    contextMenu = null;
                    CreateContextMenuUsingNode(navigationNode);
                    SetContextMenuLocalizablePropertiesFromResx();
                }
            }
        }

        /// <summary>
        /// Each child element whose name matches a ContextMenuX property (the lookup ignores case)
        /// has its inner text converted and assigned. Unmatched children, and values the converter
        /// returns as null, are skipped.
        /// </summary>
        private void CreateContextMenuUsingNode(XmlNode node)
        {
            contextMenu = new ContextMenuX(this);

            PropertyDescriptorCollection props = TypeDescriptor.GetProperties(typeof(ContextMenuX));
            foreach (XmlNode propertyNode in node.ChildNodes)
            {
                if (node.Name != "command")
                {
                    PropertyDescriptor property = props.Find(propertyNode.Name, true);
                    if (property != null)
                    {
                        if (propertyConverter == null)
                        {
                            return;
                        }
                        object propertyValue = propertyConverter.GetInstanceFromProperty(property, propertyNode.InnerText);
                        if (propertyValue != null)
                        {
                            property.SetValue(contextMenu, propertyValue);
                        }
                    }
                }
            }
        }

        private void SetContextMenuLocalizablePropertiesFromResx()
        {
            // A menu with an empty internal name, or any menu when no resource manager is set,
            // returns early and is neither registered nor returned.
            if (contextMenu != null)
            {
                string internalName = contextMenu.InternalName;

                if (string.Empty.Equals(internalName) || resourceManager == null)
                {
                    return;
                }
                if (!IsContextMenuAlreadyExisting(internalName))
                {
                    foreach (PropertyDescriptor prop in TypeDescriptor.GetProperties(typeof(ContextMenuX)))
                    {
                        if (prop.IsBrowsable && prop.IsLocalizable)
                        {
                            // Only browsable, localizable properties are read. Example: property P
                            // of a menu named "Edit" is read from the key "Edit.P", and a missing
                            // entry leaves the value from the XML in place.
                            object propertyValue = resourceManager.GetObject(internalName + "." + prop.Name);
                            if (propertyValue != null)
                            {
                                prop.SetValue(contextMenu, propertyValue);
                            }
                        }
                    }
                }
                else
                {
                    // A duplicate internal name disposes the new menu, so the first menu created
                    // under that name stays the one that items attach to.
                    contextMenu.Dispose();
                    contextMenu = null;
                    return;
                }
            }
            // Accepted menus go into the result, into the parent lookup list, and onto the shared
            // bar manager.
            menus.Add(contextMenu);
            createdContextMenus.Add(contextMenu);
            contextMenu.Manager = barManager;
        }

        /// <summary>
        /// Compares names with case-sensitive ordinal equality, while CheckMainParents ignores case
        /// when it resolves parents.
        /// </summary>
        private bool IsContextMenuAlreadyExisting(string intName)
        {
            bool entryAlreadyExists = false;
            if (createdContextMenus != null)
            {
                foreach (object o in createdContextMenus)
                {
                    if (((ContextMenuX)o).InternalName.Equals(intName))
                    {
                        entryAlreadyExists = true;
                        break;
                    }
                }
            }
            return entryAlreadyExists;
        }
        #endregion //context menu handling
        #region NotImplemented Methods

        /// <summary>
        /// These overloads, and the two below, always return null and change no state.
        /// </summary>
        public object Generate(string resourceName, string parentName, CommandEventHandler handler, string descriptionFile)
        {
            return null;
        }

        public object Generate(string descriptionFile)
        {
            return null;
        }

        public object Generate(string resourceName, string descriptionFile)
        {
            return null;
        }
        #endregion //NotImplemented Methods

        #endregion
        #endregion
        #region IMenuGenerator Members

        #region Generation Utility Functions

        /// <summary>
        /// Assigns the shared bar manager only when the object is a BarItem.
        /// </summary>
        private void SetManager(object itemToSet)
        {
            if (itemToSet is BarItem)
            {
                ((BarItem)itemToSet).Manager = (DevExpress.XtraBars.BarManager)barManager;
            }
        }

        /// <summary>
        /// Returns the first bar manager item whose IResource ID equals the name, or null. Bars and
        /// context menus are not searched.
        /// </summary>
        private IResource FindParent(string parentInternalName)
        {
            IResource parent = null;
            foreach (System.Object o in barManager.Items)
            {
                if (o is IResource &&
                     ((IResource)o).ID == parentInternalName)
                {
                    parent = o as IResource;
                    break;
                }
            }
            return parent;
        }

        private void FindAndSetProperty(PropertyDescriptorCollection props, string propName, object propertyValue)
        {
            // The property lookup ignores case, and a null value leaves the property unset.
            // Reading CurrentItem here creates the item on the first call after both fields were
            // set to null.
            PropertyDescriptor property = props.Find(propName, true);

            if (propertyValue != null)
            {
                property.SetValue(CurrentItem, propertyValue);
            }
        }

        private void ConnectItem(string commandID, IContext context)
        {
            // Connects the command only when the command ID is non-empty and a context is given.
            if (string.Empty != commandID && context != null)
            {
                MenuItemX mmX = CurrentItem as MenuItemX;
                if (mmX != null)
                {
                    mmX.ConnectMenuItem(context);
                }
                else
                {
                    SubMenuItemX sm = CurrentItem as SubMenuItemX;
                    if (sm != null)
                    {
                        sm.ConnectMenuItem(context);
                    }
                }
            }
        }

        private int SetIcon(System.Drawing.Icon icon)
        {
            // Appends the icon to the bar manager's ImageList, creating the list when there is
            // none, and returns the new index. Example: with 4 images, the new icon gets index 4.
            // The result is -1 when there is no bar manager, no icon, or Images is not an
            // ImageList.
            int iconIndex = -1;
            if (barManager != null)
            {
                if (barManager.Images == null)
                {
                    barManager.Images = new ImageList();
                }
                ImageList img = barManager.Images as ImageList;
                if (img != null && icon != null)
                {
                    img.Images.Add(icon);
                    iconIndex = img.Images.Count - 1;
                }
            }
            return iconIndex;
        }

        private void GetBarManagerDetails()
        {
            // Runs until it succeeds. handled is set only after a bar manager has been obtained,
            // so a missing creator service leads to another attempt on the next call. The casts
            // require a BarManagerCreator whose Manager is a BarManagerX.
            if (!handled)
            {
                IBarManagerCreator creatorX = context.GetService(typeof(IBarManagerCreator)) as IBarManagerCreator as IBarManagerCreator;
                if (creatorX != null)
                {
                    creator = (BarManagerCreator)creatorX;
                }

                if (creator != null)
                {
                    barManager = (BarManagerX)creator.Manager;
                }
                else
                {
                    return;
                }
                handled = true;
            }
        }

        bool handled;
        private BarManagerCreator creator;

        #endregion //Generation Utility Functions

        #region IComponent Interface

        /// <summary>
        /// Attach method called upon loading.
        /// </summary>
        public bool Attach(IContext context)
        {
            // Stores the context and registers this instance as the IMenuResource service; it
            // always returns true. Generate depends on the stored context.
            this.context = context;
            this.context.AddService(typeof(IMenuResource), this);
            return true;
        }

        public void PostAttach()
        {
        }

        public PreDetachResult PreDetach(bool canCloseQuery)
        {
            // Never blocks detaching, whatever the value of canCloseQuery.
            return PreDetachResult.Ok;
        }

        public void Detach()
        {
        }
        #endregion //IComponent Interface

        IContextMenuResource IMenuGenerator.CreateEmptyContextMenu()
        {
            // The new menu is bound to the shared bar manager but is not added to
            // createdContextMenus, so CheckMainParents cannot find it as a parent. Returns null
            // before a bar manager has been obtained.
            if (barManager != null)
            {
                return new ContextMenuX() { Manager = (DevExpress.XtraBars.BarManager)barManager };
            }
            else
            {
                return null;
            }
        }

        IResource IMenuGenerator.Generate(string text, string internalName, string parentInternalName, string commandID, System.Drawing.Icon icon, bool submenu, bool beginGroup, IContext context)
        {
            // The submenu flag picks the item kind. Clearing both fields makes the first property
            // assignment create a new item through CurrentItem.
            itemIsSubmenuParent = submenu;
            
            subMenuItemX = null;
            menuItemX = null; 

            PropertyDescriptorCollection props = null;
            if (!itemIsSubmenuParent)
            {
                props = TypeDescriptor.GetProperties(typeof(MenuItemX));
            }
            else
            {
                props = TypeDescriptor.GetProperties(typeof(SubMenuItemX));
            }

            // Properties are set by name through TypeDescriptor, and null arguments leave their
            // property unset.
            FindAndSetProperty(props, "Text", text);
            FindAndSetProperty(props, "Name", internalName);
            FindAndSetProperty(props, "BeginGroup", beginGroup);
            FindAndSetProperty(props, "ParentInternalName", parentInternalName);
            FindAndSetProperty(props, "CommandID", commandID);

            // Uses the context passed in, not commandContext, and does nothing when the command ID
            // is empty.
            ConnectItem(commandID, context);

            int iconIndex = SetIcon(icon);
            // When no icon is given, the ImageIndex is set to -1.
            FindAndSetProperty(props, "ImageIndex", iconIndex);

            // Unlike the XML path, the item is not added to barManager.Items or to any returned
            // list; it only gets the shared manager.
            SetManager(CurrentItem);
            // With an empty parent name, or a name that matches no bar item, the item stays
            // unattached and is not stored for a later pass.
            if (parentInternalName != string.Empty)
            {
                IResource parent = FindParent(parentInternalName);
                if (parent != null)
                {
                    AttachParentAndChild(parent, CurrentItem as IResource);
                }
            }
            return CurrentItem as IResource;
        }
        #endregion
    }
}
