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
    }
}
