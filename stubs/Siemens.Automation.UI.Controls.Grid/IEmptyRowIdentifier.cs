// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.IEmptyRowIdentifier: marks the row identifier of a
// grid's empty (input) row.
namespace Siemens.Automation.UI.Controls.Grid
{
    public interface IEmptyRowIdentifier
    {
    }
}
