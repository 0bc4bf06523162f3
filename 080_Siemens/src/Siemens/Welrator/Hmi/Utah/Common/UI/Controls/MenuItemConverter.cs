/*
 * Turns a menu item resource into a MenuItem. A resource that already is a MenuItem is returned as
 * is. A MenuItemX is copied field by field into a new MenuItem. Any other input, including null,
 * yields null.
 */
namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
	using System.Windows.Forms;
	using Siemens.Welrator.Hmi.Utah.Framework.Resources;
	using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Bar;

	/// <summary>
	///  Converts menu item resources into menu items
	/// </summary>
	public class MenuItemConverter
	{
		public static Siemens.Welrator.Hmi.Utah.Common.UI.Controls.MenuItem Convert2MenuItem(IMenuItemResource itemResource)
		{
			MenuItem retitem = null;
			if (itemResource as MenuItem != null)
			{
				retitem = itemResource as MenuItem;
			}
			else if (itemResource as MenuItemX != null)
			{
				MenuItemX item = itemResource as MenuItemX;
				retitem = new MenuItem();
				if (retitem != null)
				{
					retitem.Checked = item.Checked;
					retitem.Visible = item.Visible;
					retitem.Icon = item.Icon;
					retitem.MenuItemArgs = item.MenuItemArgs;
					retitem.Category = item.Category;
					retitem.InternalName = item.InternalName;
					retitem.Position = item.Position;
					retitem.Text = item.Text;
					retitem.ID = item.ID;
					retitem.CommandID = item.CommandID;
					
					// The connection to the source's command context is made only after all
					// properties are copied.
					retitem.ConnectMenuItem(item.CommandContext);
				}
			}
	
			return retitem;
		}
	}
}
