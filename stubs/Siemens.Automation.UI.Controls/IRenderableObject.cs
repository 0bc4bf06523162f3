// Stands in for the host framework's Siemens.Automation.UI.Controls interface IRenderableObject: an item of a toolbar as it is drawn.
namespace Siemens.Automation.UI.Controls
{
    public interface IRenderableObject
    {
    }
}
