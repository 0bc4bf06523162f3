// Stand-in for the host framework: the sorting of a browsable grid by its column headers, as the grid sorts by default.
namespace Siemens.Automation.FrameApplication.BrowsableGridSupport
{
    public class StandardSortingSupport : ISortingSupport
    {
    }
}
