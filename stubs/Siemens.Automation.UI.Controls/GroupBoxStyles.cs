// Stands in for the host framework's Siemens.Automation.UI.Controls enum GroupBoxStyles: how a group box draws its header and border.
namespace Siemens.Automation.UI.Controls
{
    public enum GroupBoxStyles
    {
        Default,
        WithoutHeaderAndBorder
    }
}
