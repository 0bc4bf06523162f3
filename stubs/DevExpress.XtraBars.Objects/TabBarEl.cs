// Stands in for the DevExpress control library (no registry serves it): a tab of the tab strip of docked
// windows.
using System.Drawing;
namespace DevExpress.XtraBars.Objects
{
    public class TabBarEl
    {
        public TabBarEl(BarManager manager)
        {
            Manager = manager;
        }

        public BarManager Manager { get; }

        public string Text { get; set; }

        public Rectangle Bounds { get; set; }

        public bool Selected { get; set; }
    }
}
