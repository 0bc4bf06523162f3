// Stands in for the host framework's Siemens.Automation.FrameApplication interface IToolWindowService: finds the
// open tool windows and application windows by their id.
namespace Siemens.Automation.FrameApplication
{
    public interface IToolWindowService
    {
        IViewFrame[] FindToolWindows(string toolWindowId);

        IViewFrame[] FindApplicationWindows(string windowId);
    }
}
