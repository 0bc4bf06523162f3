// Stands in for the host framework's Siemens.Automation.Basics.Browsing.Wrappers class ClipboardDataRow.
namespace Siemens.Automation.Basics.Browsing.Wrappers
{
    public class ClipboardDataRow
    {
    }
}
