// Stands in for the DevExpress control library (no registry serves it): a popup menu of menu items.
using System.Collections.Generic;
namespace DevExpress.Utils.Menu
{
    public class DXPopupMenu : DXMenuItem
    {
        private readonly List<DXMenuItem> items = new List<DXMenuItem>();

        public List<DXMenuItem> Items
        {
            get { return items; }
        }
    }
}
