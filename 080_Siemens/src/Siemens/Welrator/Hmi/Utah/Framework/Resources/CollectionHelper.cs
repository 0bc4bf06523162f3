using System.Collections;
using DevExpress.XtraBars;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using DevExpress.XtraBars.ToolbarForm;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Bar;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Dock;

namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
    /// <summary>
    /// Finds the item link collection of a submenu, bar, popup menu or title toolbar.
    /// </summary>
    public class CollectionHelper
	{
		public CollectionHelper()
		{
		}

		/// <summary>
		/// Returns a collection of links providing for handling of Items
		/// </summary>
		/// <param name="searchPosition">Where search items</param>
		/// <param name="count">Item number in returned collection</param>
		public IEnumerator GetItemCollectionEnumerator(object searchPosition, ref int count)
		{
			IEnumerator itemsEnumerator = null;
			
			if (searchPosition == null)
			{
				return null;
			}

			if (searchPosition != null)
			{
				BarItemLinkCollection ItemLinks = null;
				// sequence in 'if' is important
				SubMenuItemX menuX_ = searchPosition as SubMenuItemX;
				if (menuX_ != null)
				{
					// found submenu
					ItemLinks = menuX_.ItemLinks as BarItemLinkCollection;
				}
				else
				{
					Bar bar_ = searchPosition as Bar;
					if (bar_ != null)
					{
						// found toolbar or mainmenu
						ItemLinks = bar_.ItemLinks;
					}
					else
					{
						PopupMenu menu_ = searchPosition as PopupMenu;
						if (menu_ != null)
						{
							// found context menu
							ItemLinks = menu_.ItemLinks;
						}
						else
						{
							// sequence in 'if' is important
							ToolbarFormControl toolbar_ = searchPosition as ToolbarFormControl;
							if (toolbar_ != null)
							{
								// found title toolbar
								ItemLinks = toolbar_.TitleItemLinks;
							}
						}
					}
				}
				if (ItemLinks != null)
				{
					count = ItemLinks.Count;
					itemsEnumerator = ItemLinks.GetEnumerator();
				}
			}
			return itemsEnumerator;
		}


		/// <summary>
		/// Returns a collection of links providing for handling of Items
		/// </summary>
		/// <param name="itemX">Where search items</param>
		/// <returns>Item collection</returns>
		public BarItemLinkCollection GetItemCollection(object itemX)
		{
			if (itemX == null)
			{
				return null;
			}

			BarItemLinkCollection ItemLinks = null;
			// sequence in 'if' is important
			SubMenuItemX menuX_ = itemX as SubMenuItemX;
			if (menuX_ != null)	
			{	// found submenu
				ItemLinks = menuX_.ItemLinks as BarItemLinkCollection;
			}
			else
			{
				Bar bar_ = itemX as Bar; 
				if (bar_ != null)
				{	// found toolbar or mainmenu
					ItemLinks = bar_.ItemLinks;
				}
				else
				{
					PopupMenu menu_ = itemX as PopupMenu; 
					if (menu_ != null)
					{	// found context menu
						ItemLinks = menu_.ItemLinks;
					}
					else
					{ // sequence in 'if' is important
						ToolbarFormControl toolbar_ = itemX as ToolbarFormControl;
						if (toolbar_ != null)
						{	// found title toolbar
							ItemLinks = toolbar_.TitleItemLinks;
						}
					}
				}
			}
			return ItemLinks;
		}
	}
}
