// Stands in for the DevExpress control library (no registry serves it): the options of a bar (flags).
using System;
namespace DevExpress.XtraBars
{
    [Flags]
    public enum BarOptionFlags
    {
        AllowDelete = 1,
        DisableClose = 2,
        Hidden = 4
    }
}
