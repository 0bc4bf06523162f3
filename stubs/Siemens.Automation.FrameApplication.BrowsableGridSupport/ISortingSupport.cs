// Stand-in for the host framework: the sorting of a browsable grid.
namespace Siemens.Automation.FrameApplication.BrowsableGridSupport
{
    public interface ISortingSupport
    {
    }
}
