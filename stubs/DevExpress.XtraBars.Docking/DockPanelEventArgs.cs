// Stands in for the DevExpress control library (no registry serves it): a dock panel event and its panel.
using System;
namespace DevExpress.XtraBars.Docking
{
    public class DockPanelEventArgs : EventArgs
    {
        public DockPanelEventArgs(DockPanel panel)
        {
            Panel = panel;
        }

        public DockPanel Panel { get; }
    }
}
