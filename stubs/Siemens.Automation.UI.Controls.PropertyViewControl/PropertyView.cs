// Stands in for the host framework's Siemens.Automation.UI.Controls.PropertyViewControl.PropertyView.
namespace Siemens.Automation.UI.Controls.PropertyViewControl
{
    public class PropertyView : System.Windows.Forms.UserControl
    {
    }
}
