// Stands in for the DevExpress control library (no registry serves it): the component that owns a form's
// dock panels.
using System.ComponentModel;
namespace DevExpress.XtraBars.Docking
{
    public class DockManager : Component
    {
        public DockManager()
        {
        }

        public DockManager(IContainer container)
        {
            container.Add(this);
        }
    }
}
