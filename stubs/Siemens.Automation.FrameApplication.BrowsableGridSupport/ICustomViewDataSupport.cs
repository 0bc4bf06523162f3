// Stands in for the host framework's Siemens.Automation.FrameApplication.BrowsableGridSupport interface ICustomViewDataSupport: the
// support a browsable grid's support factory creates for the custom view data of the grid's rows.
namespace Siemens.Automation.FrameApplication.BrowsableGridSupport
{
    public interface ICustomViewDataSupport
    {
    }
}
