// Stands in for the DevExpress control library (no registry serves it): the dock guides about to show for
// a dragged document.
using System;
namespace DevExpress.XtraBars.Docking2010.Views
{
    public class ShowingDockGuidesEventArgs : EventArgs
    {
        public ShowingDockGuidesEventArgs(BaseDocument document)
        {
            Document = document;
        }

        public BaseDocument Document { get; }

        public DockGuidesConfiguration Configuration { get; } = new DockGuidesConfiguration();
    }
}
