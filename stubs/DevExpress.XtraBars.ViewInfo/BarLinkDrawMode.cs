// Stands in for the DevExpress control library (no registry serves it): how a link is drawn (flags).
using System;
namespace DevExpress.XtraBars.ViewInfo
{
    [Flags]
    public enum BarLinkDrawMode
    {
        Vertical = 1
    }
}
