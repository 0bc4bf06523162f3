// Stands in for the host framework's Siemens.Automation.FrameApplication.WindowManager.SessionReason.
namespace Siemens.Automation.FrameApplication.WindowManager
{
    public enum SessionReason
    {
        Persistence, Transportation,
        Application,
        EndSession,
        LayoutSwitch,
        Project,
        SaveSession,
        ViewSwitch
    }
}
