// Stands in for the host framework's Siemens.Automation.UI.Controls control ErrorProvider, as the PLC languages name it.
namespace Siemens.Automation.UI.Controls
{
    public class ErrorProvider : System.Windows.Forms.ErrorProvider
    {
    }
}
