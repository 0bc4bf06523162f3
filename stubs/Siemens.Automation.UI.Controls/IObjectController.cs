// Stands in for the host framework's Siemens.Automation.UI.Controls interface IObjectController: the controller of an item a custom control provider adds to a toolbar: it handles the item's input.
namespace Siemens.Automation.UI.Controls
{
    public interface IObjectController
    {
    }
}
