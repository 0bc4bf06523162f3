/*
 * Builds context menus and their items for a bar manager from an XML description and a resource
 * manager, then places each item inside its parent menu. A run first gets the shared bar manager
 * from a service in the context and resets its lists. It then reads ContextMenu elements into
 * context menus and command elements into menu items or submenu items, and links each item to its
 * parent. Parents that only appeared later are retried, items whose parent never appeared are
 * released, and the run returns the context menus followed by the newly created items.
 * ItemPositioner picks each insertion index from the items' categories and position values, while
 * the per-command state lives in fields that all methods of a run share.
 */
using System;
using System.Collections;
using System.Resources;
using System.Reflection;
using System.Xml;
using System.ComponentModel;
using DevExpress.XtraBars;
using Siemens.Welrator.Hmi.Utah.Common;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Bar;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using System.Windows.Forms;
using System.Data;
using ContextMenuX = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.ContextMenuX;

namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
   /// <summary>
   /// Attach registers this instance as the IContextMenuResource service, and the bar manager found
   /// on the first successful lookup is kept for all later runs.
   /// </summary>
   [UtahGlobalAttribute]
   [UtahSnapInService]
   public class ContextMenuGenerator : IResourceGenerator, ILoadable
   {
      private const string MAIN_MENU = "MainMenu";

      /// <summary>
      /// Only Attach sets this and GetBarManagerDetails reads it, so Attach has to run before the
      /// first generation.
      /// </summary>
      private IContext context;          // global context
      /// <summary>
      /// Maps a parent internal name to an ArrayList of items whose parent could not be found when
      /// they were read; the key "LostAndFound" collects items that name no parent at all.
      /// </summary>
      private Hashtable itemsWithoutParents;
      /// <summary>
      /// Scratch list that StoreItemsWithoutParents reuses for the bucket it is extending.
      /// </summary>
      private ArrayList itemsList;
      /// <summary>
      /// Holds the context menus built during a run; MergeLists appends the new items to it, and
      /// its contents become the returned array.
      /// </summary>
      private ArrayList menus;
      /// <summary>
      /// Items newly added to the bar manager during the run, in the order their commands were
      /// read.
      /// </summary>
      private ArrayList resourcesToReturn;
      private ContextMenuX contextMenu = null;

      private BarManager barManager = null;
      private System.Resources.ResourceManager resourceManager;
      private IContext commandContext = null;

      private XmlDataSupplier reader = null;
      PropertyConverter propertyConverter;
      /// <summary>
      /// SetFlagIfSubmenuParent sets this for each command, and it decides which of the two views
      /// CurrentItem returns.
      /// </summary>
      private bool itemIsSubmenuParent = false;
      /// <summary>
      /// SetButtonIfExistsInBarManager sets this for each command; true means the bar manager
      /// already holds an item with the command's internal name, so that item is updated and
      /// relinked instead of a new one being created.
      /// </summary>
      private bool itemAlreadyExisted = false;

      private SubMenuItemX subMenuItemX;
      private MenuItemX menuItemX;

      private CollectionHelper devXCollection;
      /// <summary>
      /// Created on first use, so it is only built once an item is attached to a parent.
      /// </summary>
      private CollectionHelper DevXCollection
      {
         get
         {
            if (devXCollection == null)
            {
               devXCollection = new CollectionHelper();
            }
            return devXCollection;
         }
      }

      /// <summary>
      /// The getter returns the submenu view when itemIsSubmenuParent is set and the plain view
      /// otherwise, creating it on demand; the setter stores the value in the field that matches
      /// its runtime type and ignores any other type. HandleMenuItems clears both fields before
      /// each command, so every command starts with fresh views unless an existing item gets
      /// assigned.
      /// </summary>
      private object CurrentItem
      {
         get
         {
            // only one of the two views of a menu item can exist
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
            SubMenuItemX asSubMenuItemX = value as SubMenuItemX;
            if (asSubMenuItemX != null)
            {
               subMenuItemX = asSubMenuItemX;
            }
            else 
            {
               MenuItemX asMenuItemX = value as MenuItemX;
               if (asMenuItemX != null)
               {
                  menuItemX = asMenuItemX;
               }
            }
         }
      }

      /// <summary>
      /// Reads or sets the current item's manager only when that item is a BarItem; the setter
      /// skips the assignment when the manager is already the same.
      /// </summary>
      private BarManager CurrentItemManager
      { 
         get
         { 
            if (CurrentItem != null && CurrentItem is BarItem)
            { 
               return ((BarItem)CurrentItem).Manager;
            } 
            return null;
         }
         set
         {
            if (CurrentItem != null && CurrentItem is BarItem && value != ((BarItem)CurrentItem).Manager)
            { 
               ((BarItem)CurrentItem).Manager = value;
            }
         }
      }

      public string MainMenuInternalName
      {
         get
         {
            return MAIN_MENU;
         }
      }

      string customizationFile = String.Empty;

      public ContextMenuGenerator()
      {
         // Default constructor
         propertyConverter = new PropertyConverter();
      }

      #region Implementation of IResourceGenerator

      /// <summary>
      /// Removes the first bar manager item that implements IResource and whose ID equals name
      /// exactly; destinationID is not used, and nothing happens before a bar manager has been
      /// obtained.
      /// </summary>
      public void Remove(string name, Type destinationID)
      {
         BarItem current = null;
         if (barManager != null)
         {
            foreach (BarItem item in barManager.Items)
            {
               if (item is IResource && ((IResource)item).ID == name)
               {
                  current = item;
                  break;
               }
            }
            if (current != null)
            {
               barManager.Items.Remove(current);
            }
         }
      }

      public void Remove(IResource target)
      {
         // not implemented
      }

      /// <summary>
      /// The steps run in a fixed order. Context menus must be in menus before commands are read so
      /// CheckMainParents can find them. Orphan retries need the complete resourcesToReturn list.
      /// Merging comes last so that parent lookup only sees context menus. Any exception from these
      /// steps is logged and null is returned instead of a partial result.
      /// </summary>
      public IResource[] GenerateX(IContext comContext, System.Resources.ResourceManager resManager)
      {
         this.commandContext = comContext;
         resourceManager = resManager;

         try
         {
            GetBarManagerDetails();
            Initialize();
            DispatchItems();
            LastChanceForItemsAndParents();
            RemoveItemsNotBelongingToContextMenu();
            MergeLists();
            // For example, two context menus and five new items give a seven-element array with
            // the menus first.
            return (IResource[])menus.ToArray(typeof(IResource));
         }
         catch (Exception ex)
         {
            ErrorService.AddMessageToLogFile(this, ex);
            return null;
         }
      }

      /// <summary>
      /// Only a null dataSet leads to generation; when a DataSet is passed, the method returns null
      /// without building anything.
      /// </summary>
      public IResource[] Generate(IContext commandContext, System.Resources.ResourceManager rm, DataSet dataSet)
      {
         if (dataSet == null)
         {
            return this.Generate(commandContext, rm);
         }
         else
         {
            return null;
         }
      }

	   public IResource[] Generate(IContext comContext, System.Resources.ResourceManager resManager)
	   {
         return GenerateX(comContext, resManager);
	   }             

      /// <summary>
      /// Initialize object state.
      /// </summary>
      void Initialize()
      {
         // Lists left from an earlier run are cleared rather than replaced; itemsList and the
         // per-command fields are not reset here.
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
      /// Appends the new items after the context menus; if resourcesToReturn was never created,
      /// only the menus are returned.
      /// </summary>
      void MergeLists()
      {
         if (resourcesToReturn == null)
         {
            return;
         }
         foreach (IResource r in resourcesToReturn)
         {
            menus.Add(r);
         }
      }

      /// <summary>
      /// Without a resource manager nothing is read, so GenerateX returns an empty array. Context
      /// menus are read before commands so that commands can find them as parents.
      /// </summary>
      void DispatchItems()
      {
         if (resourceManager != null)
         {
            string fileName = FileNameFromResourceManager();
            reader = new XmlDataSupplier();


            HandleContextMenus(fileName, reader);
            HandleMenuItems(fileName, reader);
         }
      }

      /// <summary>
      /// Takes the last dot-separated segment of the base name and appends ".xml": a base name
      /// "App.Resources.EditMenus" gives "EditMenus.xml", and an empty base name gives an empty
      /// string.
      /// </summary>
      string FileNameFromResourceManager()
      {
         string fileName = string.Empty;
         string[] filePath = null;

         if (resourceManager == null)
         {
            return fileName;
         }

         if (resourceManager.BaseName != string.Empty)
         {
            filePath = resourceManager.BaseName.Split('.');
         }
         
         if (filePath != null && filePath.Length > 0)
         {
            fileName = filePath[filePath.Length-1] + ".xml";
         }

         return fileName;
      }

      /// <summary>
      /// Retries orphans against the submenu items created in this run: for each new SubMenuItemX
      /// whose Name is a key of itemsWithoutParents, every waiting child is attached to it and the
      /// key is removed. Lookup goes through a clone, so removing keys does not disturb the table
      /// being read. This Hashtable match is case-sensitive, unlike the case-insensitive lookup in
      /// CheckMainParents.
      /// </summary>
      void LastChanceForItemsAndParents()
      {
         Hashtable itemsWithoutParentsClone = null;

         if (itemsWithoutParents != null)
         {
            itemsWithoutParentsClone = (Hashtable)itemsWithoutParents.Clone();

            foreach (Object r in resourcesToReturn)
            {
               SubMenuItemX item = r as SubMenuItemX;
               if (item != null)
               {
                  string key = item.Name;

                  if (key != null && string.Empty != key && itemsWithoutParentsClone.Contains(key) && itemsWithoutParentsClone[key] != null)
                  {
                     foreach (IResource child in (ArrayList)itemsWithoutParentsClone[key])
                     {
                        AttachParentAndChild(item, child);
                     }
                     itemsWithoutParents.Remove(key);
                  }
               }
            }
         }
         else
         {
            return;
         }
      }

      /// <summary>
      /// Every item still waiting for a parent, including the "LostAndFound" bucket, gets Release
      /// called and its key removed; the loop runs over a clone because keys are removed from the
      /// original while it runs.
      /// </summary>
      void RemoveItemsNotBelongingToContextMenu()
      {
         System.Collections.IDictionaryEnumerator iEnum = ((Hashtable)itemsWithoutParents.Clone()).GetEnumerator();
         while (iEnum.MoveNext())
         {
            ArrayList itemsList = (ArrayList)iEnum.Value;
            foreach (IResource item in itemsList)
            {
               item.Release();
            }
            itemsWithoutParents.Remove(iEnum.Key);
         }
      }

      /// <summary>
      /// Handles the command elements in document order. For each one it clears both views, decides
      /// between a submenu item and a plain item, and looks for an existing item with the same
      /// internal name. Common properties are copied onto new items only. When the command has a
      /// ui/menuitem element, the manager, the resx values keyed by the item's internal name and
      /// the non-localizable XML values are applied before the item is added; a command without
      /// ui/menuitem is never added to the bar manager or to any parent.
      /// </summary>
      void HandleMenuItems(string fileName, XmlDataSupplier reader)
      { 
         XmlNode menuitemNode = null;
         XmlNode uiNode = null;
         PropertySetter propertySetter = new PropertySetter();

         XmlNodeList commandNodes = (XmlNodeList)reader.FilterNodes(fileName, "command");
         if (commandNodes != null)
         {
            foreach (XmlNode node in commandNodes)
            {
               subMenuItemX = null;
               menuItemX = null;

               SetFlagIfSubmenuParent(node, reader);
               SetButton(node);
               
               if (!itemAlreadyExisted)
               {
                  propertySetter.AddCommonProperties(node, CurrentItem, CurrentItem.GetType());
               }

               uiNode = (XmlNode)reader.ExtractNodeFromNode(node, "ui");
               if (uiNode != null)
               {
                  menuitemNode = (XmlNode)reader.ExtractNodeFromNode(uiNode, "menuitem");
                  if (menuitemNode != null)
                  {
                     CurrentItemManager = barManager;

                     propertySetter.SetPropertiesFromResxFile(InternalNameOfItem(CurrentItem), CurrentItem, resourceManager);
                     
                     propertySetter.SetNonLocalizableProperties(menuitemNode, CurrentItem);

                     if (!itemAlreadyExisted)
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
         }
      }

      /// <summary>
      /// When the internal name is found in the bar manager, the existing item becomes the current
      /// item. Otherwise a new MenuItemX is stored, but the getter only returns it while
      /// itemIsSubmenuParent is false, so a submenu parent gets its SubMenuItemX view instead.
      /// </summary>
      void SetButton(XmlNode node)
      { 
         string intName = GetInnerTextFromNode(node, "internalname");

         if (string.Empty != intName)
         {
            // nothing to do if the item is a submenu parent
            SetButtonIfExistsInBarManager(intName);
            if (!itemAlreadyExisted)
            {
               CurrentItem = new MenuItemX(this);
            }
         }
      }

		/// <summary>
		/// Returns an empty string while no reader exists, that is, before DispatchItems has run.
		/// </summary>
		private string GetInnerTextFromNode(XmlNode node, string intName)
		{
			string value = String.Empty;
            if (reader != null)
			{
				value = this.reader.ExtractInnerTexFromNode(node, intName);
			}
			return value;
		}

      /// <summary>
      /// Compares IMenuItemResource.ID exactly, case-sensitively, and stops at the first match;
      /// barManager must already be set.
      /// </summary>
      void SetButtonIfExistsInBarManager(string internalName)
      {
         itemAlreadyExisted = false;

         foreach (BarItem item in barManager.Items)
         {
            if (item is IMenuItemResource && ((IMenuItemResource)item).ID == internalName)
            {
               CurrentItem = item;
               itemAlreadyExisted = true;
               break;
            }
         }
      }

      /// <summary>
      /// The flag becomes true only when ui/menuitem/submenu exists and its text is "true" in any
      /// letter case; if any level is missing, it stays false.
      /// </summary>
      void SetFlagIfSubmenuParent(XmlNode node, XmlDataSupplier reader)
      {
         itemIsSubmenuParent = false;
         XmlNode uiNode = (XmlNode)reader.ExtractNodeFromNode(node, "ui");
         if (uiNode != null)
         {
            XmlNode menuNode = (XmlNode)reader.ExtractNodeFromNode(uiNode, "menuitem");
            if (menuNode != null)
            {
               XmlNode subMenuParent = (XmlNode)reader.ExtractNodeFromNode(menuNode, "submenu");
               if (subMenuParent != null && subMenuParent.InnerText.ToLower(XmlDataSupplier.InvariantCultureInfo).Equals("true"))
               {
                  itemIsSubmenuParent = true;
               }
            }
         }
      }

      /// <summary>
      /// Used for items that already exist: they are not added to the bar manager again or
      /// connected to the command context, only linked to their parent.
      /// </summary>
      void SimplyAdd()
      {
         object item = CurrentItem;
         AddItemToParent(item as IResource, ParentInternalNameOfItem(item));
      }

      /// <summary>
      /// A new item is added, connected and recorded only when its internal name is not empty and
      /// no bar manager item carries the same name ignoring case; for example, a command named
      /// "copy" that follows one named "Copy" adds nothing.
      /// </summary>
      void ConnectAndAdd()
      {
         object item = CurrentItem;
         if (item != null)
         {
            bool exists = false;
            string internalName = InternalNameOfItem(item);
            
            // The result comes back through menuItemFound, which the next line reads.
            MenuItemExists(internalName, exists);
            exists = menuItemFound;
            if (!exists && internalName != string.Empty)
            {
               barManager.Items.Add(item as BarItem);
               ConnectCurrentItem(item);
               resourcesToReturn.Add(item as IResource);
               AddItemToParent(item as IResource, ParentInternalNameOfItem(item));
            }
         }
      }

      /// <summary>
      /// Result of the most recent MenuItemExists call.
      /// </summary>
      private bool menuItemFound = false;

      /// <summary>
      /// Scans every bar manager item without stopping early. Only items with a non-empty ID are
      /// considered, and among them only the names of MenuItemX and SubMenuItemX items are
      /// compared, ignoring case under the invariant culture.
      /// </summary>
      void MenuItemExists(string intName, bool exists)
      {
         menuItemFound = false;
         if (barManager == null || barManager.Items == null)
         {
            return;
         }

         System.Collections.IEnumerator iBarItems = barManager.Items.GetEnumerator();

         while (iBarItems.MoveNext())
         {
            if (InternalNameSet(iBarItems.Current))
            {
               SubMenuItemX subItem = iBarItems.Current as SubMenuItemX;

               if (subItem != null)
               {
                  if (subItem.Name.ToLower(XmlDataSupplier.InvariantCultureInfo) == intName.ToLower(XmlDataSupplier.InvariantCultureInfo))
                  {
                     exists = true;
                     menuItemFound = true;
                  }
               }
               else
               {
                  MenuItemX menuItem = iBarItems.Current as MenuItemX;

                  if (menuItem != null && menuItem.Name.ToLower(XmlDataSupplier.InvariantCultureInfo) == intName.ToLower(XmlDataSupplier.InvariantCultureInfo))
                  {
                     exists = true;
                     menuItemFound = true;
                  }
               }
            }
         }
      }

      /// <summary>
      /// True only for an IMenuItemResource whose ID is neither null nor empty.
      /// </summary>
      bool InternalNameSet(object currentItem)
      {
         bool isSet = false;

         if (currentItem is IMenuItemResource)
         {
            if (((IMenuItemResource)currentItem).ID != null &&
                ((IMenuItemResource)currentItem).ID != string.Empty)
            {
               return true;
            }
         }
         return isSet;
      }

      /// <summary>
      /// Connects the item to the command context passed to GenerateX; objects of any other type
      /// stay unconnected.
      /// </summary>
      void ConnectCurrentItem(object o)
      {
         MenuItemX menuItemX = o as MenuItemX;
         if (menuItemX != null)
         {
            menuItemX.ConnectMenuItem(commandContext);
         }
         else
         {
            SubMenuItemX subMenuItemX = o as SubMenuItemX;
            if (subMenuItemX != null)
            {
               subMenuItemX.ConnectMenuItem(commandContext);
            }
         }
      }

      /// <summary>
      /// Returns the Name of a MenuItemX or SubMenuItemX, and an empty string for null or any other
      /// type.
      /// </summary>
      string InternalNameOfItem(object o)
      {
         if (o == null)
         {
            return string.Empty;
         }

         MenuItemX menuItemX = o as MenuItemX;
         if (menuItemX != null)
         {
            return menuItemX.Name;
         }
         else
         {
            SubMenuItemX subMenuItemX = o as SubMenuItemX;
            if (subMenuItemX != null)
            {
               return subMenuItemX.Name;
            }
         }
         return string.Empty;
      }

      /// <summary>
      /// Same dispatch as InternalNameOfItem, but for ParentInternalName.
      /// </summary>
      string ParentInternalNameOfItem(Object o)
      { 
         if (o == null)
         {
            return string.Empty;
         }

         MenuItemX menuItemX = o as MenuItemX;
         if (menuItemX != null)
         { 
            return menuItemX.ParentInternalName;
         }
         else
         {
            SubMenuItemX subMenuItemX = o as SubMenuItemX;
            if (subMenuItemX != null)
            { 
               return subMenuItemX.ParentInternalName;
            }
         }
         return string.Empty;
      }

      /// <summary>
      /// An empty parent name puts the item into the "LostAndFound" bucket. Otherwise a context
      /// menu with that name, ignoring case, becomes the parent at once; if none exists, the item
      /// waits under the parent name for LastChanceForItemsAndParents. Null items are ignored.
      /// </summary>
      void AddItemToParent(IResource itemX, string parentInternalName)
      {
         if (itemX != null)
         {
            if (parentInternalName == string.Empty)
            { 
               StoreItemsWithoutParents(ref itemX, "LostAndFound");
            }
            else
            {
               // find out if the parent already exists
               object parent = CheckMainParents(parentInternalName);

               if (parent != null)
               {
                  AttachParentAndChild(parent, itemX);
               }
               else
               {
                  // when we are all finished we have to establish orphan/parent relation
                  StoreItemsWithoutParents(ref itemX, parentInternalName);
               }
            }
         }
      }

      /// <summary>
      /// Keeps one list per parent key and appends items in arrival order: an existing list is
      /// taken out, extended and put back under the same key, so two orphans for "Edit" end up in
      /// one two-element list.
      /// </summary>
      void StoreItemsWithoutParents(ref IResource itemX, string parentPath)
      {
         if (itemX == null || itemsWithoutParents == null)
            return;
        
         itemsList = new ArrayList();
        
         if (itemsWithoutParents.Contains(parentPath))
         {
            itemsList = (ArrayList)itemsWithoutParents[parentPath];
            itemsWithoutParents.Remove(parentPath);
         }
        
         itemsList.Add(itemX);
         itemsWithoutParents.Add(parentPath, itemsList);
      }

      /// <summary>
      /// Computes the insertion index from the parent's current links and turns it into the link to
      /// insert before; a null link means the item is appended at the end.
      /// </summary>
      void AttachParentAndChild(object o, IResource itemX)
      { 
         int countEnum = 0;
         IEnumerator iMenuEnum = DevXCollection.GetItemCollectionEnumerator(o, ref countEnum);
         BarItemLinkCollection links = DevXCollection.GetItemCollection(o);
         ItemPositioner itemXpositioner = new ItemPositioner();

         int position = itemXpositioner.GetRightPosition(iMenuEnum, itemX, countEnum, links);
         BarItemLink link = GetBarItemLink(o, position);

         AddItemToParentCollection(o, itemX, link);
      }

		/// <summary>
		/// Only Bar, SubMenuItemX and PopupMenu parents are handled; for any other type nothing is
		/// added and no link results.
		/// </summary>
		private void AddItemToParentCollection(object o, IResource itemX, BarItemLink link)
		{
			BarItemLink itemLink = null;
			
			// link == null means we add an item which is not a submenu item
			if (link == null)
			{
				Bar bar = o as Bar;
				if (bar != null)
				{
					itemLink = (BarItemLink)bar.AddItem(itemX as BarItem);
				}
				else
				{
					SubMenuItemX subMenu = o as SubMenuItemX;
					if (subMenu != null)
					{
						itemLink = subMenu.AddItem(itemX as BarItem);
					}
					else
					{
						PopupMenu popup = o as PopupMenu;
						if (popup != null)
						{
							itemLink = popup.AddItem(itemX as BarItem);
						}								
					}
				}
			}
			else
			{
				Bar bar = o as Bar;
				if (bar != null)
				{
					// InsertItem places the new item in front of the given link.
					itemLink = bar.InsertItem(link, itemX as BarItem);
				}
				else
				{
					SubMenuItemX subMenu = o as SubMenuItemX;
					if (subMenu != null)
					{
						itemLink = subMenu.InsertItem(link, itemX as BarItem);
					}
					else
					{
						PopupMenu popup = o as PopupMenu;
						if (popup != null)
						{
							itemLink = popup.InsertItem(link, itemX as BarItem);
						}
					}
				}
			}

			if (itemLink != null)
			{
				SetBeginGroup(itemLink);
			}
		}

      /// <summary>
      /// BeginGroup is taken from the item and written onto the link just created, because the
      /// group separator belongs to each link.
      /// </summary>
      private void SetBeginGroup(BarItemLink justAdded)
      {
         if (justAdded == null || justAdded.Item == null)
         {
            return;
         }

         SubMenuItemX itemXSubX = justAdded.Item as SubMenuItemX;
         if (itemXSubX != null)
         {
            justAdded.BeginGroup = itemXSubX.BeginGroup;
            return;
         }

         MenuItemX itemXX = justAdded.Item as MenuItemX;
         if (itemXX != null)
         {
            justAdded.BeginGroup = itemXX.BeginGroup;
         }
      }

      /// <summary>
      /// Returns the link at position only while position is below the link count: with three
      /// links, position 1 gives the second link and position 3 gives null, which means append.
      /// </summary>
      BarItemLink GetBarItemLink(object o, int position)
      {
         BarItemLink link = null;
         BarItemLinkCollection collection = DevXCollection.GetItemCollection(o);

         if (collection != null)
         {
            int count = collection.Count;

            if (position + 1 <= count)
            {
               link = collection[position];
            }
         }
         return link;
      }

      /// <summary>
      /// Only context menus are searched, because menus holds nothing else until MergeLists runs;
      /// names are compared ignoring case.
      /// </summary>
      object CheckMainParents(string parent)
      {
         foreach (object o in menus)
         {
            ContextMenuX menu = o as ContextMenuX;
            if (menu != null)
            {
               if (parent.ToLower(XmlDataSupplier.InvariantCultureInfo) == menu.InternalName.ToLower(XmlDataSupplier.InvariantCultureInfo))
               {
                  return menu;
               }
            }
         }

         return null;
      }

      /// <summary>
      /// Each ContextMenu element yields one context menu, built from the element's children and
      /// then overlaid with localized resx values.
      /// </summary>
      void HandleContextMenus(string fileName, XmlDataSupplier reader)
      {
         XmlNodeList commandNodes = (XmlNodeList)reader.FilterNodes(fileName, "ContextMenu");
         if (commandNodes != null)
         {
            foreach (XmlNode node in commandNodes)
            {
               contextMenu = null;
               CreateContextMenuUsingNode(node);
               SetContextMenuLocalizablePropertiesFromResx();
            }
         }
      }

      /// <summary>
      /// Each child element whose name matches a ContextMenuX property, ignoring case, is converted
      /// from its inner text and assigned; unknown children and values that convert to null are
      /// skipped. Without a property converter the method stops, and the menu keeps the values set
      /// so far.
      /// </summary>
      void CreateContextMenuUsingNode(XmlNode node)
      {
         contextMenu = new ContextMenuX(this);
         PropertyDescriptorCollection props = TypeDescriptor.GetProperties(typeof(ContextMenuX));
         foreach (XmlNode childNode in node.ChildNodes)
         {
            if (node.Name != "command")
            {
               PropertyDescriptor prop = props.Find(childNode.Name, true);
               if (prop != null)
               {
                  if (propertyConverter == null)
                  {
                     return;
                  }
                  object propertyValue = propertyConverter.GetInstanceFromProperty(prop, childNode.InnerText);
                  if (propertyValue != null)
                  {
                     prop.SetValue(contextMenu, propertyValue);
                  }
               }
            }
         }
      }

      /// <summary>
      /// Only browsable, localizable properties are looked up, under the key
      /// "&lt;InternalName&gt;.&lt;PropertyName&gt;": for a menu named "EditMenu", property P is
      /// read from "EditMenu.P". A menu with an empty internal name, or any menu when no resource
      /// manager is set, returns early and is never added to menus, so it is neither returned nor
      /// usable as a parent.
      /// </summary>
      void SetContextMenuLocalizablePropertiesFromResx()
      {
         if (contextMenu != null)
         {
            string intName = contextMenu.InternalName;
            if (String.Empty.Equals(intName) || resourceManager == null)
               return;

            PropertyDescriptorCollection props = TypeDescriptor.GetProperties(typeof(ContextMenuX));
            foreach (PropertyDescriptor prop in props)
            {
               if (prop.IsBrowsable && prop.IsLocalizable)
               {
                  object o = resourceManager.GetObject(intName + "." + prop.Name);
                  if (o != null)
                  {
                     prop.SetValue(contextMenu, o);
                  }
               }
            }

         }
         menus.Add(contextMenu);
         contextMenu.Manager = barManager;
      }

        // Old menu generate calls - should not be used.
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

      /// <summary>
      /// Looks up the IBarManagerCreator service and caches its manager. handled is set only once a
      /// creator has been found, so a failed lookup is retried on the next run while barManager
      /// stays null.
      /// </summary>
      private void GetBarManagerDetails()
      {
         if (!handled)
         {
            IBarManagerCreator service = context.GetService(typeof(IBarManagerCreator)) as IBarManagerCreator;
            if (service != null)
            {
               this.creator = (BarManagerCreator)service;
            }
            if (this.creator != null)
            {
               barManager = creator.Manager;
            }
            else {
               return;
            }
            handled = true;
         }
      }
       
      #endregion

      #region Implementation of ILoadable

      /// <summary>
      /// Stores the context and registers this instance as the IContextMenuResource service; always
      /// reports success.
      /// </summary>
      public bool Attach(IContext context)
      {
         this.context = context;
         this.context.AddService(typeof(IContextMenuResource), this);
         return true;

      }

      public void PostAttach()
      {
      }

      public PreDetachResult PreDetach(bool canCloseQuery)
      {
         return PreDetachResult.OK;
      }

      public void Detach()
      {
      }
      #endregion

      /// <summary>
      /// Becomes true once a bar manager creator has been found, after which the lookup is skipped.
      /// </summary>
      private bool handled = false;
      BarManagerCreator creator = null;

   }

   /// <summary>
   /// Chooses the index at which a new item goes into a parent's link collection. Each item has a
   /// Category and a Position value. "Top" items gather at the start, "Bottom" items at the end and
   /// all others between them, and Position orders items within a category.
   /// </summary>
   public class ItemPositioner
   {
      /// <summary>
      /// Compared with == against item categories, so letter case matters.
      /// </summary>
      internal const string TopCategory = "Top";
      internal const string BottomCategory = "Bottom";

      public ItemPositioner()
      {
         Initialize();
      }

      void Initialize()
      {
      }

      /// <summary>
      /// Walks the parent's links once, collecting same-category links keyed by their index and
      /// tracking the last Top index (-1 when there is none) and the first Bottom index (count when
      /// there is none). Returns -1 when the enumerator or the item is null.
      /// </summary>
      public int GetRightPosition(IEnumerator iEnum, IResource mItem, int count, BarItemLinkCollection links)
      {
         int position = 0;
         int highestTopIndex = -1;
         int lowestBottomCategory = count;

         string category = string.Empty;
         string categoryX = string.Empty;
         int mItemPosition = -1;
         Hashtable itemsInCompetition = new Hashtable();

         if (iEnum == null || mItem == null)
         { 
            return -1;
         }

         while (iEnum.MoveNext())
         {
            category = MenuItemCategory(iEnum.Current);

            categoryX = MenuItemXCategory(mItem);

            // get the menu index of the current enumerated item
            mItemPosition = MenuItemIndex(iEnum.Current, links);

            // have the right category so that these are up for consideration
            if (category == categoryX)
            {
               // this item is in the same category
               itemsInCompetition.Add(mItemPosition, iEnum.Current);
            }
            
            // record the top anchor
            if (category == TopCategory)
            {
               // has to be the highest index in the context menu
               if (mItemPosition > highestTopIndex)
               {
                  highestTopIndex = mItemPosition;
               }
            } 
            else if (category == BottomCategory)
            {
               // has to have the smallest index in the context menu
               if (mItemPosition < lowestBottomCategory)
               {
                  lowestBottomCategory = mItemPosition;
               }
            }
         }

         if (itemsInCompetition.Count > 0)
         {
            position = PositionWithCompetition(mItem, itemsInCompetition, highestTopIndex, lowestBottomCategory, count);
         }
         else
         {
            position = PositionWithoutCompetition(mItem, highestTopIndex, lowestBottomCategory, count);
         }

         return position;
      }

      /// <summary>
      /// there is a competition of menus trying to be added to the same parent
      /// </summary>
      int PositionWithCompetition(IResource itemToAdd, Hashtable itemCollection, int highestTopIndex, int lowestBottomIndex, int count)
      { 
         // Picks the highest-index same-category link whose Position is not above the new item's
         // Position and returns the index after it. For example, same-category links at indices 2
         // (Position 10) and 3 (Position 30) and a new item with Position 20 give 3, so the item
         // goes in front of the Position 30 link. When no link qualifies, Top gives 0, Bottom
         // gives the first Bottom index and any other category gives the slot after the last Top
         // item.
         int position = -1;
         int answer = 0;
         int itemPosition = -1;

         if (itemToAdd == null || itemCollection == null)
            return -1;      

         // find the highest
         IDictionaryEnumerator iEnum = itemCollection.GetEnumerator();
         while (iEnum.MoveNext())
         {
            int itemInCompetitionPosition = MenuItemPosition(iEnum.Value);
            itemPosition = MenuItemPosition(itemToAdd);
            // find the highest index 
            if (itemInCompetitionPosition <= itemPosition)
            {
               if (position < (int)iEnum.Key)
               { 
                  position = (int)iEnum.Key;
               }
            }
         }

         // have to check this against the anchors
         if (position < 0)
         {
            switch (MenuItemXCategory(itemToAdd))
            {
               case TopCategory:
                  answer = 0;
                  break;
               case BottomCategory:
                  answer = lowestBottomIndex;
                  break;
               default:
                  answer = highestTopIndex + 1;
                  break;
            }
         }
         else
         { 
            answer = position + 1;
         }

         return answer;
      }

      /// <summary>
      /// there are no other competitors for this position
      /// </summary>
      int PositionWithoutCompetition(IResource itemToAdd, int highestTopIndex, int lowestBottomIndex, int count)
      { 
         // Top goes to index 0 and Bottom to count, which appends; any other category goes just
         // after the last Top link. With Top links at indices 0 and 1 that gives 2, and with no
         // Top links it gives 0.
         int answer = 0;

         if (itemToAdd == null)
            return answer;
         
         switch (MenuItemXCategory(itemToAdd))
         {
            case TopCategory:
               answer = 0;
               break;
            case BottomCategory:
               answer = count;
               break;
            default:
               answer = highestTopIndex + 1;
               break;
         }
         return answer;
      }

      /// <summary>
      /// Expects a BarItemLink; items other than MenuItemX or SubMenuItemX get an empty category,
      /// so they compete with new items whose category is empty.
      /// </summary>
      string MenuItemCategory(Object itemLink)
      { 
         BarItem item = ((BarItemLink)itemLink).Item;
         MenuItemX menuItemX = item as MenuItemX;

         if (menuItemX != null)
         { 
            return menuItemX.Category;
         } 
         else
         {
            SubMenuItemX subMenuItemX = item as SubMenuItemX;
            if (subMenuItemX != null)
            { 
               return subMenuItemX.Category;
            }
         }
         return string.Empty;
      }

      string MenuItemXCategory(Object itemX)
      { 
         MenuItemX menuItemX = itemX as MenuItemX;

         if (menuItemX != null)
         { 
            return menuItemX.Category;
         } 
         else
         {
            SubMenuItemX subMenuItemX = itemX as SubMenuItemX;
            if (subMenuItemX != null)
            { 
               return subMenuItemX.Category;
            }
         }
         return string.Empty;
      }

      /// <summary>
      /// Accepts either a link or the item itself, because competitors are links while the item
      /// being added is not; returns -1 for anything else.
      /// </summary>
      int MenuItemPosition(Object itemLink)
      {
         BarItem item = null;

         BarItemLink link = itemLink as BarItemLink;
         if (link != null)
         {
            item = link.Item;
         }
         else if (itemLink is IMenuItemResource)
         {
            item = (BarItem)itemLink;
         }

         MenuItemX menuItemX = item as MenuItemX;
         if (menuItemX != null)
         { 
            return menuItemX.Position;
         } 
         else
         {
            SubMenuItemX subMenuItemX = item as SubMenuItemX;
            if (subMenuItemX != null)
            { 
               return subMenuItemX.Position;
            }
         }
         return -1;
      }

      /// <summary>
      /// Returns -1 when links is null or the object is not a link.
      /// </summary>
      int MenuItemIndex(Object item, BarItemLinkCollection links)
      { 
         if (links == null || item == null)
         {
            return -1;
         }

         BarItemLink link = item as BarItemLink;
         if (link != null)
         {
            return links.IndexOf(link);
         }

         return -1;
      }
   }
}
