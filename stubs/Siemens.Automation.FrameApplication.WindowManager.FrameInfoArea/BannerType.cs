// Stand-in for the host framework: Siemens.Automation.FrameApplication.WindowManager.FrameInfoArea enum BannerType, the
// kind of a banner in an editor's frame info area.
namespace Siemens.Automation.FrameApplication.WindowManager.FrameInfoArea
{
    public enum BannerType
    {
        Information,
        Notification
    }
}
