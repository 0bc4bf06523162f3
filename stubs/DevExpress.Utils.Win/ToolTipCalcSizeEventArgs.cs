// Stands in for the DevExpress control library (no registry serves it): a tooltip about to be sized.
using System;
namespace DevExpress.Utils.Win
{
    public class ToolTipCalcSizeEventArgs : EventArgs
    {
    }
}
