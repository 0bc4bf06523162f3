// Stands in for the host framework's Siemens.Automation.UI.Controls enum TreeViewNodeArea: the part of a tree node the
// mouse is over.
namespace Siemens.Automation.UI.Controls
{
    public enum TreeViewNodeArea
    {
        Label,
        Icon,
        StatusIcon,
        ExtraIcon,
    }
}
