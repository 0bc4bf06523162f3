// Stands in for the DevExpress control library (no registry serves it): the base of the bar controls
// (docked bars, floating bars, menus).
using System.Windows.Forms;
namespace DevExpress.XtraBars.Controls
{
    public class CustomControl : Control
    {
        public CustomControl()
        {
        }

        public CustomControl(BarManager manager)
        {
            Manager = manager;
        }

        public BarManager Manager { get; set; }

        public virtual void LayoutChanged()
        {
            PerformLayout();
            Invalidate();
        }
    }
}
