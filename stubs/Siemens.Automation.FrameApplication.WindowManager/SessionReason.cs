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
        ViewSwitch,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        ChangeEditor = 8,
        Close = 9,
        CloseView = 10,
        Creation = 11,
        DeactivateView = 12,
        Hide = 13,
        ProjectLoad = 14,
        RequiredData = 15,
        Show = 16,
        AutoCompletion = 17,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        All = 18,
        Restore = 19,
        Default = 20,
    }
}
