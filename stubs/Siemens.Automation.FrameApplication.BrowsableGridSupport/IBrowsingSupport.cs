// Stands in for the host framework's Siemens.Automation.FrameApplication.BrowsableGridSupport interface IBrowsingSupport, as the PLC languages name it.
namespace Siemens.Automation.FrameApplication.BrowsableGridSupport
{
    public interface IBrowsingSupport
    {
    }
}
