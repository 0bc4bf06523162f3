// Stands in for the host framework's Siemens.Automation.FrameApplication.BrowsableGridSupport interface IToolTipSupport: the
// support a browsable grid's support factory creates for the tool tips of the grid's cells.
namespace Siemens.Automation.FrameApplication.BrowsableGridSupport
{
    public interface IToolTipSupport
    {
    }
}
