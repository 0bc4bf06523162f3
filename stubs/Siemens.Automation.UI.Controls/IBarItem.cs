// Stands in for the host framework's Siemens.Automation.UI.Controls interface IBarItem: an item of a toolbar (a button or a custom control placed in it).
namespace Siemens.Automation.UI.Controls
{
    public interface IBarItem
    {
    }
}
