// Stands in for the host framework's Siemens.Automation.UI.Controls control TextBox, as the PLC languages name it.
namespace Siemens.Automation.UI.Controls
{
    public class TextBox : System.Windows.Forms.TextBox
    {
    }
}
