// Stands in for the DevExpress control library (no registry serves it): which dock guides show while a
// document is dragged.
namespace DevExpress.XtraBars.Docking2010.Views
{
    public class DockGuidesConfiguration
    {
        public bool AllGuidesDisabled { get; private set; }

        public void DisableAllGuides()
        {
            AllGuidesDisabled = true;
        }
    }
}
