// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.SelectionManager.
namespace Siemens.Automation.UI.Controls.Grid
{
    public class SelectionManager
    {
        public Selection Selection { get; } = new Selection();
    }
}
