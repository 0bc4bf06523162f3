// Stands in for the host framework's Siemens.Automation.FrameApplication.ShowPropertyViewInfoParams.
namespace Siemens.Automation.FrameApplication
{
    public class ShowPropertyViewInfoParams
    {
    }
}
