// Stands in for the host framework's Siemens.Automation.FrameApplication.BrowsableGridSupport.StatesHandling.IViewSessionState.
namespace Siemens.Automation.FrameApplication.BrowsableGridSupport.StatesHandling
{
    public interface IViewSessionState
    {
        object GetSession(SessionReason sessionReason);
        void RestoreSession(object sessionState, SessionReason sessionReason);
    }
}
