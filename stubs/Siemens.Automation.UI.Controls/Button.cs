// Stands in for the host framework's Siemens.Automation.UI.Controls control Button, as the PLC languages name it.
namespace Siemens.Automation.UI.Controls
{
    public class Button : System.Windows.Forms.Button
    {
    }
}
