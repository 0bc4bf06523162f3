// Stand-in for the host framework: the auto fill of a browsable grid; a grid derives its own.
namespace Siemens.Automation.FrameApplication.BrowsableGridSupport.AutoFill
{
    public abstract class AbstractAutoFillSupport
    {
    }
}
