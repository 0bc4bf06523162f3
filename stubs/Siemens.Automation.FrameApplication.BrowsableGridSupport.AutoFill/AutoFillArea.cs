// Stand-in for the host framework: the cells an auto fill reads from or writes to.
namespace Siemens.Automation.FrameApplication.BrowsableGridSupport.AutoFill
{
    public class AutoFillArea
    {
    }
}
