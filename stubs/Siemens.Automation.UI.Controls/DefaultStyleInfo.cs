// Stands in for the host framework's Siemens.Automation.UI.Controls class DefaultStyleInfo: the default way a tree view
// draws its folder or object nodes.
namespace Siemens.Automation.UI.Controls
{
    public class DefaultStyleInfo : StyleInfo
    {
    }
}
