// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid interface ICell.
namespace Siemens.Automation.UI.Controls.Grid
{
    public interface ICell
    {
    }
}
