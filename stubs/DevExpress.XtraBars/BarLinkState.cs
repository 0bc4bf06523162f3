// Stands in for the DevExpress control library (no registry serves it): the state in which a link is
// drawn; states combine (a checked link can be highlighted).
using System;
namespace DevExpress.XtraBars
{
    [Flags]
    public enum BarLinkState
    {
        Normal = 0,
        Regular = Normal,
        Highlighted = 1,
        Pressed = 2,
        Checked = 4,
        Disabled = 8
    }
}
