// Stands in for the host framework's Siemens.Automation.FrameApplication.FindReplace enum FindReplaceButton, as the PLC languages name it.
namespace Siemens.Automation.FrameApplication.FindReplace
{
    public enum FindReplaceButton
    {
        Find,
        Replace,
        ReplaceAll,
        FindNext,
        ReplaceNext,
    }
}
