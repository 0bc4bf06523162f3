// Stands in for the host framework's Siemens.Automation.FrameApplication.WindowManager.FrameInfoArea interface
// IFrameInfoAreaSupportFactory, as the PLC languages name it: makes the banner an editor's info area shows.
namespace Siemens.Automation.FrameApplication.WindowManager.FrameInfoArea
{
    public interface IFrameInfoAreaSupportFactory
    {
        FrameInfoAreaSupport Create();
    }
}
