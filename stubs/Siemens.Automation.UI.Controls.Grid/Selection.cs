// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.Selection.
namespace Siemens.Automation.UI.Controls.Grid
{
    public class Selection
    {
    }
}
