// Stands in for the DevExpress control library (no registry serves it): a dock panel's visibility before
// and after a change.
namespace DevExpress.XtraBars.Docking
{
    public class VisibilityChangedEventArgs : DockPanelEventArgs
    {
        public VisibilityChangedEventArgs(DockPanel panel, DockVisibility visibility, DockVisibility oldVisibility) : base(panel)
        {
            Visibility = visibility;
            OldVisibility = oldVisibility;
        }

        public DockVisibility Visibility { get; }

        public DockVisibility OldVisibility { get; }
    }
}
