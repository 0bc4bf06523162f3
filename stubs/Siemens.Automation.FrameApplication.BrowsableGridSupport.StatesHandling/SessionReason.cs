// Stands in for the host framework's Siemens.Automation.FrameApplication.BrowsableGridSupport.StatesHandling.SessionReason.
namespace Siemens.Automation.FrameApplication.BrowsableGridSupport.StatesHandling
{
    public enum SessionReason
    {
        Persistence, Transportation
    }
}
