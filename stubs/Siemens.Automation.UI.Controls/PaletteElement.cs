// Stands in for the host framework's Siemens.Automation.UI.Controls enum PaletteElement, as the PLC languages name it: the
// parts of a palette header, by the slot of each in the header's item rectangles (0 the arrow, 1 the status icon).
namespace Siemens.Automation.UI.Controls
{
    public enum PaletteElement
    {
        NoHit = -1,
        Arrow = 0,
        StatusIcon = 1,
        Header = 2,
        Icon = StatusIcon,
        Caption = Header,
    }
}
