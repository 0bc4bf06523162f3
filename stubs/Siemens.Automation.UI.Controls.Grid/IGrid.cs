// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.IGrid.
namespace Siemens.Automation.UI.Controls.Grid
{
    public interface IGrid
    {
    }
}
