// Stands in for the DevExpress control library (no registry serves it): the dock controls of a bar manager,
// one for each side of its form, found also by the side.
using System.Collections;
namespace DevExpress.XtraBars
{
    public class BarDockControls : ArrayList
    {
        public new BarDockControl this[int index]
        {
            get { return (BarDockControl)base[index]; }
            set { base[index] = value; }
        }

        // The dock control at this side, or null.
        public BarDockControl this[BarDockStyle dockStyle]
        {
            get
            {
                foreach (object control in this)
                {
                    BarDockControl dockControl = control as BarDockControl;
                    if (dockControl != null && dockControl.DockStyle == dockStyle) return dockControl;
                }
                return null;
            }
        }
    }
}
