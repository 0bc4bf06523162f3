// Stands in for the DevExpress control library (no registry serves it): a dock panel about to take a new
// size; a handler can cancel it.
using System.Drawing;
namespace DevExpress.XtraBars.Docking
{
    public class SizingEventArgs : DockPanelCancelEventArgs
    {
        public SizingEventArgs(DockPanel panel, Size newSize) : base(panel)
        {
            NewSize = newSize;
        }

        public Size NewSize { get; }
    }
}
