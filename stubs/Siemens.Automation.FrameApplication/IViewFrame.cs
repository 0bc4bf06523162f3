// Stands in for the host framework's Siemens.Automation.FrameApplication.IViewFrame.
namespace Siemens.Automation.FrameApplication
{
    public interface IViewFrame
    {
    }
}
