// Stands in for the host framework's Siemens.Automation.FrameApplication.FindReplace enum Actions: the find or
// replace action a find/replace message box reports on.
namespace Siemens.Automation.FrameApplication.FindReplace
{
    public enum Actions
    {
        Find,
        Search,
        Replace,
        ReplaceNext
    }
}
