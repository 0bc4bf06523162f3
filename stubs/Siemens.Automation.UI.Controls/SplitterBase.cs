// Stands in for the host framework's Siemens.Automation.UI.Controls class SplitterBase, as the PLC languages name it.
namespace Siemens.Automation.UI.Controls
{
    public class SplitterBase
    {
    }
}
