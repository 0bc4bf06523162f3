// Stands in for the host framework's Siemens.Automation.FrameApplication.BrowsableGridSupport interface IContextMenuSupport: the
// support a browsable grid's support factory creates for the grid's context menu.
namespace Siemens.Automation.FrameApplication.BrowsableGridSupport
{
    public interface IContextMenuSupport
    {
    }
}
