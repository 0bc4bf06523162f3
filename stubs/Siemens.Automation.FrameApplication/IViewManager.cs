// Stands in for the host framework's Siemens.Automation.FrameApplication interface IViewManager, as the PLC languages name it.
namespace Siemens.Automation.FrameApplication
{
    public interface IViewManager
    {
    }
}
