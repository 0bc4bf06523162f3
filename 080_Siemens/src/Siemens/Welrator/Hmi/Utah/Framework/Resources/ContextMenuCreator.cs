/*
 * Builds context menu resources from command IDs by asking an IResourceManager, given directly or
 * fetched from an IContext service, for the matching menu items. The first two overloads create a
 * new ContextMenuX and insert each item at a position computed by ItemPositioner from the menu's
 * current DevExpress link collection. Those helpers exist only while a menu is being filled: Init
 * creates them, and Destroy clears them in a finally block. The third overload fills a menu the
 * caller supplies, in list order and without positioning.
 */
using System.Collections.Generic;
using DevExpress.XtraBars;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UIInterfaces;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Bar;
using System.Collections;
using ContextMenuX = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.ContextMenuX;

namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
    public class ContextMenuCreator : IContextMenuCreator
	{
		#region attributes

		/// <summary>
		/// Set only between Init and Destroy. While null, CalculatePosition falls back to 1000.
		/// </summary>
		private ItemPositioner positioner;
		private CollectionHelper devXCollection;

		#endregion

		#region construction + destruction
        public ContextMenuCreator()
		{
		}
		#endregion

		#region API

		/// <summary>
		/// Generation of a context menu with given commands in the ContextMenu
		/// </summary>
		/// <param name="manager">ResourceManger who administrates the menuitems</param>
		/// <param name="listOfCommandIDs">Commandid's, which should be included in the contextmenu</param>
		/// <returns></returns>
		public IContextMenuResource CreateContextMenu(IResourceManager manager, List<string> listOfCommandIDs)
		{
			// Count is read before any null check, so the list must not be null. An empty list or
			// a null manager gives null rather than an empty menu.
			if (listOfCommandIDs.Count > 0 && manager != null)
			{
				ContextMenuX cm = new ContextMenuX();
				cm.ExcludedFromRelease = false;

				//get items
				Dictionary<string, IMenuItemResource> menuItems = manager.GetContextMenuItems(listOfCommandIDs);

				// If the manager finds no items, the menu is still returned, just empty.
				if (menuItems != null && menuItems.Count > 0)
				{

					#region menueinträge zuweisen
					// The helpers are made fresh for each call, and the finally clears them even
					// if AddItem throws, so no state outlasts the call.
					Init();
					try
					{
						//find a position for each menuitem and add to contextmenu
						foreach (IMenuItemResource res in menuItems.Values)
						{
							// Each position is computed from what is already in cm, so items added
							// earlier shift later ones. Items are taken in the dictionary's
							// enumeration order.
							int posToAdd = CalculatePosition(res, cm);
							cm.AddItem(res, posToAdd);
						}

					}
					finally
					{
						Destroy();
					}
					#endregion
				}

				return cm;
			}

			#region errorhandling
			return null;
			#endregion
		}

		/// <summary>
		/// Generation of a context menu with given commands in the ContextMenu
		/// </summary>
		/// <param name="context">Context</param>
		/// <param name="listOfCommandIDs">Commandid's, which should be included in the contextmenu</param>
		/// <returns></returns>
		public IContextMenuResource CreateContextMenu(IContext context, List<string> listOfCommandIDs)
		{
			if (context != null)
			{
				// A service of another type makes this cast throw. A missing service passes null
				// on, and the other overload then returns null.
				IResourceManager manager = (IResourceManager)context.GetService(typeof(IResourceManager));
				return CreateContextMenu(manager, listOfCommandIDs);
			}

			#region errorhandling
			return null;
			#endregion
		}

		public void CreateContextMenu(IContext context, List<string> listOfCommandIDs, IContextMenuResource contextMenuI)
		{
			#region contextmenu ermitteln
			if (listOfCommandIDs.Count > 0 && context != null)
			{
				IResourceManager manager = context.GetService(typeof(IResourceManager)) as IResourceManager;
				if (manager != null)
				{
					#region menuitems zusammenstellen
					//get items
					Dictionary<string, IMenuItemResource> menuItems =  manager.GetContextMenuItems(new List<string>(listOfCommandIDs));
                    // Iterating the caller's list, not the dictionary, makes the menu order follow
                    // listOfCommandIDs. Null items are skipped.
                    foreach( string commandId in listOfCommandIDs)
					{
						IMenuItemResource menuItem = menuItems[commandId.ToString()];
						if (menuItem != null)
						{
							contextMenuI.AddItem(menuItem);
						}
					}
					#endregion
				}
			}
			#endregion
		}
		#endregion

		#region helper
		private void Init()
		{
			positioner = new ItemPositioner();
			devXCollection = new CollectionHelper();
		}

		private void Destroy()
		{
			positioner = null;
			devXCollection = null;
		}

		private int CalculatePosition( IMenuItemResource res, ContextMenuX cm)
		{
			// Used when the helpers are absent, i.e. when this runs outside Init/Destroy.
			int result = 1000;
			if (positioner != null)
			{
				#region find a position for the new item
				int topIndex = 0;
				// The helper sets topIndex through the ref, and the positioner then uses it as the
				// starting index.
				IEnumerator items = devXCollection.GetItemCollectionEnumerator(cm, ref topIndex);

				BarItemLinkCollection dataBase = devXCollection.GetItemCollection ( cm ) ;

				result = positioner.GetRightPosition(items, res, topIndex, dataBase);
				#endregion
			}
			return result;
		}
		#endregion
    }
}
