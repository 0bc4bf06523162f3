// Stands in for the host framework's Siemens.Automation.UI.Controls class TreeNodeCollection.
namespace Siemens.Automation.UI.Controls
{
    public class TreeNodeCollection
    {
    }
}
