// Stands in for the DevExpress control library (no registry serves it): a context menu built from bar item
// links.
using System.ComponentModel;
namespace DevExpress.XtraBars
{
    public class PopupMenu : Component
    {
        public PopupMenu()
        {
        }

        public PopupMenu(BarManager manager)
        {
            Manager = manager;
        }

        public virtual BarManager Manager { get; set; }
    }
}
