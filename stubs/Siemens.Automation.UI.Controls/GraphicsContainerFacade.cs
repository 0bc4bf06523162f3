// Stands in for the host framework's Siemens.Automation.UI.Controls class GraphicsContainerFacade.
namespace Siemens.Automation.UI.Controls
{
    public class GraphicsContainerFacade
    {
    }
}
