// Stands in for the host framework's Siemens.Automation.FrameApplication.ViewManager class ActiveViewDetourFactory, as the PLC languages name it.
namespace Siemens.Automation.FrameApplication.ViewManager
{
    public class ActiveViewDetourFactory
    {
    }
}
