// Stands in for the host framework's Siemens.Automation.UI.Controls.IActionItem: the command of a menu entry, by its number.
namespace Siemens.Automation.UI.Controls
{
    public interface IActionItem
    {
        int CommandID { get; }
        void Execute();
    }
}
