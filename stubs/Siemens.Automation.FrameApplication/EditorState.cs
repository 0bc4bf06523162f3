// Stands in for the host framework's Siemens.Automation.FrameApplication enum EditorState, as the PLC languages name it:
// how an editor frame shows its content (offline, partially online, each also for failsafe content).
namespace Siemens.Automation.FrameApplication
{
    public enum EditorState
    {
        Normal,
        PartiallyOnline,
        FailSafe,
        FailSafePartiallyOnline,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        GlobalSafetyOfflineOnlineData = 4,
        Offline = 5,
        Online = 6,
        OnlineBusy = 7,
        ReadOnly = 8,
        RunningNormally = 9,
        RunningOnTarget = 10,
        // The state the safety editor gives an editor whose content may be changed (value after the highest).
        Edit = 11,
        // The state the safety view gives an editor that changes its content while connected online (value after the highest).
        ConnectedEdit = 12,
    }
}
