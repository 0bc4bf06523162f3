// Stands in for the host framework's Siemens.Automation.UI.Controls control Form, as the PLC languages name it.
namespace Siemens.Automation.UI.Controls
{
    public class Form : System.Windows.Forms.Form
    {
    }
}
