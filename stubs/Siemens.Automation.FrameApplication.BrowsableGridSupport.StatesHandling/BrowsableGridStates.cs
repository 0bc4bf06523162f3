// Stands in for the host framework's Siemens.Automation.FrameApplication.BrowsableGridSupport.StatesHandling.BrowsableGridStates.
namespace Siemens.Automation.FrameApplication.BrowsableGridSupport.StatesHandling
{
    [System.Flags]
    public enum BrowsableGridStates
    {
    }
}
