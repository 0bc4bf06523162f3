// Stands in for the host framework's Siemens.Automation.UI.Controls.UserControl.
namespace Siemens.Automation.UI.Controls
{
    public class UserControl : System.Windows.Forms.UserControl
    {
    }
}
