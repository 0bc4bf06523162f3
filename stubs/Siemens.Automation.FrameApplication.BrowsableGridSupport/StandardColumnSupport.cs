// Stand-in for the host framework: the standard column support of a browsable grid (its columns
// from the browsables' properties); grids derive their own.
namespace Siemens.Automation.FrameApplication.BrowsableGridSupport
{
    public class StandardColumnSupport
    {
    }
}
