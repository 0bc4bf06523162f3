// Stand-in for the host framework: the selection of a browsable grid for its commands.
namespace Siemens.Automation.FrameApplication.BrowsableGridSupport
{
    public class GridSelectionProvider
    {
    }
}
