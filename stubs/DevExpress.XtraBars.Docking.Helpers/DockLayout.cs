// Stands in for the DevExpress control library (no registry serves it): where a dock panel lies: its
// docking style.
namespace DevExpress.XtraBars.Docking.Helpers
{
    public class DockLayout
    {
        public DockLayout(DockingStyle dock)
        {
            Dock = dock;
        }

        public DockingStyle Dock { get; set; }
    }
}
