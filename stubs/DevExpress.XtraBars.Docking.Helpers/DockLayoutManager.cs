// Stands in for the DevExpress control library (no registry serves it): the layout of the dock panels of a
// dock manager.
using System.Collections;
namespace DevExpress.XtraBars.Docking.Helpers
{
    public class DockLayoutManager
    {
        public DockLayoutManager(DockManager manager)
        {
            DockManager = manager;
        }

        public DockManager DockManager { get; }

        // The panels docked to the style's side, in the order they were added.
        public ArrayList PanelsAt(DockingStyle dock)
        {
            ArrayList result = new ArrayList();
            foreach (DockPanel panel in DockManager.Panels)
            {
                if (panel.Dock == dock)
                {
                    result.Add(panel);
                }
            }
            return result;
        }
    }
}
