// Stands in for the host framework's Siemens.Automation.UI.Controls control Label, as the PLC languages name it.
namespace Siemens.Automation.UI.Controls
{
    public class Label : System.Windows.Forms.Label
    {
    }
}
