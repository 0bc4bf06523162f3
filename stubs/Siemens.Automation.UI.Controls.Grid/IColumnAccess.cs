// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.IColumnAccess.
namespace Siemens.Automation.UI.Controls.Grid
{
    public interface IColumnAccess
    {
    }
}
