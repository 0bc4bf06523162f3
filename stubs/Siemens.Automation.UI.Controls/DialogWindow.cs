// Stands in for the host framework's Siemens.Automation.UI.Controls dialog window DialogWindow (a form), as the PLC languages name it.
namespace Siemens.Automation.UI.Controls
{
    public class DialogWindow : System.Windows.Forms.Form
    {
    }
}
