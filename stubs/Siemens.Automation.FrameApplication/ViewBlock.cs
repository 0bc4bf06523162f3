// Stands in for the host framework's Siemens.Automation.FrameApplication.ViewBlock.
namespace Siemens.Automation.FrameApplication
{
    public class ViewBlock
    {
    }
}
