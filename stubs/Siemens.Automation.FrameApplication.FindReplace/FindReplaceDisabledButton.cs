// Stands in for the host framework's Siemens.Automation.FrameApplication.FindReplace enum FindReplaceDisabledButton:
// the buttons of the find-replace dialog a container disables.
namespace Siemens.Automation.FrameApplication.FindReplace
{
    [System.Flags]
    public enum FindReplaceDisabledButton
    {
        None = 0,
        Replace = 1,
        ReplaceAll = 2,
        ReplaceNext = Replace,
        FindNext = 4,
        All = Replace | ReplaceAll | FindNext,
    }
}
