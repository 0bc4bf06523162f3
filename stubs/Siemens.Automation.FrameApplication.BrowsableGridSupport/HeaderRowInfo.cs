// Stand-in for the host framework: one additional header row of a grid.
namespace Siemens.Automation.FrameApplication.BrowsableGridSupport
{
    public class HeaderRowInfo : System.Collections.Generic.List<HeaderColumnInfo>
    {
    }
}
