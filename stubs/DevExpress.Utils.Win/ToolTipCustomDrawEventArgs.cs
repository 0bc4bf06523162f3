// Stands in for the DevExpress control library (no registry serves it): a tooltip about to be drawn.
using System;
namespace DevExpress.Utils.Win
{
    public class ToolTipCustomDrawEventArgs : EventArgs
    {
    }
}
