// Stands in for the host framework's Siemens.Automation.UI.Controls class LabelLine, as the PLC languages name it.
namespace Siemens.Automation.UI.Controls
{
    public class LabelLine
    {
    }
}
