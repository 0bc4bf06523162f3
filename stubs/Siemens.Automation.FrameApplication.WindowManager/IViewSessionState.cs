// Stands in for the host framework's Siemens.Automation.FrameApplication.WindowManager.IViewSessionState.
namespace Siemens.Automation.FrameApplication.WindowManager
{
    public interface IViewSessionState
    {
        object GetSession(SessionReason sessionReason);
        void RestoreSession(object sessionState, SessionReason sessionReason);
    }
}
