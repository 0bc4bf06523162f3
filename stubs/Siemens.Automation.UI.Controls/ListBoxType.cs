// Stands in for the host framework's Siemens.Automation.UI.Controls enum ListBoxType, the kind of a list box (Multiform: items
// of several forms), as the PLC languages name it.
namespace Siemens.Automation.UI.Controls
{
    public enum ListBoxType
    {
        Multiform
    }
}
