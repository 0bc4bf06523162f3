// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.Grid.
namespace Siemens.Automation.UI.Controls.Grid
{
    public class Grid
    {
    }
}
