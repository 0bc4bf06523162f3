// Stands in for the host framework's Siemens.Automation.UI.Controls.PropertyViewControl.CustomLayoutUserControl: the placeholder a
// property page gives for a control of its own, which the page's controller fills.
namespace Siemens.Automation.UI.Controls.PropertyViewControl
{
    public class CustomLayoutUserControl : Siemens.Automation.UI.Controls.UserControl
    {
    }
}
