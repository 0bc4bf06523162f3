// Stands in for the DevExpress control library (no registry serves it): the designer of a bar manager, of
// which the popup menu designer uses the import of a form's context menu: each menu item becomes a button
// item of the manager (a separator starts a group, an item with items a sub-menu).
using System.Windows.Forms;
namespace DevExpress.XtraBars.Designer
{
    public static class BarManagerDesigner
    {
        public static void CreateMenus(BarManager manager, PopupMenu menu, BarSubItem parent, Menu.MenuItemCollection items)
        {
            bool beginGroup = false;
            foreach (MenuItem menuItem in items)
            {
                if (menuItem.Text == "-")
                {
                    beginGroup = true;
                    continue;
                }
                BarItem item;
                if (menuItem.MenuItems.Count > 0)
                {
                    BarSubItem subItem = new BarSubItem();
                    subItem.Manager = manager;
                    subItem.Caption = menuItem.Text;
                    CreateMenus(manager, null, subItem, menuItem.MenuItems);
                    item = subItem;
                }
                else
                {
                    item = new BarButtonItem(manager, menuItem.Text);
                    item.Enabled = menuItem.Enabled;
                }
                BarItemLink link = parent != null ? parent.AddItem(item) : menu.AddItem(item);
                link.BeginGroup = beginGroup;
                beginGroup = false;
            }
        }
    }
}
