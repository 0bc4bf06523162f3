// Stand-in for the host framework: the standard column support of a browsable grid (its columns
namespace Siemens.Automation.FrameApplication.BrowsableGridSupport
{
    // from the browsables' properties); grids derive their own.
    public class StandardColumnSupport
    {
    }
}
