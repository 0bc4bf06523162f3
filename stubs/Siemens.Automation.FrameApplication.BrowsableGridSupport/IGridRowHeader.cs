// Stand-in for the host framework: the row header of a browsable grid.
namespace Siemens.Automation.FrameApplication.BrowsableGridSupport
{
    public interface IGridRowHeader
    {
    }
}
