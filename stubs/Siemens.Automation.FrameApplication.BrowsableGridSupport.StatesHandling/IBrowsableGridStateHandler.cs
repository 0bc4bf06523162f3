// Stands in for the host framework's Siemens.Automation.FrameApplication.BrowsableGridSupport.StatesHandling.IBrowsableGridStateHandler.
namespace Siemens.Automation.FrameApplication.BrowsableGridSupport.StatesHandling
{
    public interface IBrowsableGridStateHandler
    {
        object CreateLayoutState();
        void ApplyLayoutState(object layoutState, BrowsableGridStates states);
    }
}
