// Stands in for the host framework's Siemens.Automation.UI.Controls.PropertyViewControl enum ControlType: the kinds of
// controls a row of a property view shows.
namespace Siemens.Automation.UI.Controls.PropertyViewControl
{
    public enum ControlType
    {
        TextBox,
        ComboBox,
        Label,
        StatusIcon,
        Button,
        FailsafeIcon
    }
}
