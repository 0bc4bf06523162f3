// Stands in for the host framework's Siemens.Automation.FrameApplication.FindReplace enum SearchScope: where the
// find-replace dialog searches (from the current position, in the selection, in the whole document).
namespace Siemens.Automation.FrameApplication.FindReplace
{
    public enum SearchScope
    {
        Local = 0,
        Current = Local,
        CurrentSelection = 1,
        CompleteDocument = 2,
        // The safety view's search: every document of the editor (value after the highest).
        AllDocuments = 3,
    }
}
