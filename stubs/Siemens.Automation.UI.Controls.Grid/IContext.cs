// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.IContext: what a cell editor is
// started in.
namespace Siemens.Automation.UI.Controls.Grid
{
    public interface IContext
    {
    }
}
