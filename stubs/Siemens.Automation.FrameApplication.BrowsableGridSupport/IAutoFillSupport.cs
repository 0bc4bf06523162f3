// Stand-in for the host framework: the auto fill of a browsable grid.
namespace Siemens.Automation.FrameApplication.BrowsableGridSupport
{
    public interface IAutoFillSupport
    {
    }
}
