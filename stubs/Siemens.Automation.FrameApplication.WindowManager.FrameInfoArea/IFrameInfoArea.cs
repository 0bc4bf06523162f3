// Stands in for the host framework's Siemens.Automation.FrameApplication.WindowManager.FrameInfoArea interface IFrameInfoArea, as the PLC languages name it.
namespace Siemens.Automation.FrameApplication.WindowManager.FrameInfoArea
{
    public interface IFrameInfoArea
    {
    }
}
