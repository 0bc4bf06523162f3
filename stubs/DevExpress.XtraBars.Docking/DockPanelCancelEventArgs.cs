// Stands in for the DevExpress control library (no registry serves it): a dock panel event that a handler
// can cancel.
namespace DevExpress.XtraBars.Docking
{
    public class DockPanelCancelEventArgs : DockPanelEventArgs
    {
        public DockPanelCancelEventArgs(DockPanel panel) : base(panel)
        {
        }

        public bool Cancel { get; set; }
    }
}
