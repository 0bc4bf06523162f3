// Stands in for the host framework's Siemens.Automation.FrameApplication.IShowPropertyViewInfo.
namespace Siemens.Automation.FrameApplication
{
    public interface IShowPropertyViewInfo
    {
        ShowPropertyViewInfoParams Parameters { get; }
    }
}
