// Stand-in for the host framework: the empty row of a browsable grid that adds an object.
namespace Siemens.Automation.FrameApplication.BrowsableGridSupport.EmptyRow
{
    public interface IEmptyRowSupport
    {
    }
}
