// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.EditButtonModes: when a grid shows a
// cell's edit button.
namespace Siemens.Automation.UI.Controls.Grid
{
    public enum EditButtonModes
    {
        Available
    }
}
