// Stands in for the host framework's Siemens.Automation.Basics.Clipboard interface IDragDropSupport: the drag and drop support of a
// browsable grid.
namespace Siemens.Automation.Basics.Clipboard
{
    public interface IDragDropSupport
    {
    }
}
