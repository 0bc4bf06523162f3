// Stands in for the host framework's Siemens.Automation.FrameApplication.BrowsableGridSupport class StandardToolTipSupport,
// as the S7-1500 trace names it: the grid's standard tool tips of its cells.
namespace Siemens.Automation.FrameApplication.BrowsableGridSupport
{
    public class StandardToolTipSupport : IToolTipSupport
    {
    }
}
