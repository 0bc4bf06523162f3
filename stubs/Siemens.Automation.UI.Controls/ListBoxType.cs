// Stands in for the host framework's Siemens.Automation.UI.Controls class ListBoxType, as the PLC languages name it.
namespace Siemens.Automation.UI.Controls
{
    public class ListBoxType
    {
    }
}
