// Stands in for the DevExpress control library (no registry serves it): the parts of a link (bounds,
// glyph, caption, selection, drop-down arrow); a link draws a set of them.
using System;
namespace DevExpress.XtraBars.ViewInfo
{
    [Flags]
    public enum BarLinkParts
    {
        None = 0,
        Bounds = 1,
        Glyph = 2,
        Caption = 4,
        Select = 8,
        OpenArrow = 16
    }
}
