// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor class BookmarkEventArgs, as the PLC languages name it:
// the bookmarks of an editor were set or removed; it carries the bookmark action (e.g. "Bookmarks.Toggle").
namespace Siemens.Automation.CommonServices.TextEditor
{
    public class BookmarkEventArgs : System.EventArgs
    {
        public BookmarkEventArgs(string bookmarkAction)
        {
            BookmarkAction = bookmarkAction;
        }

        public string BookmarkAction { get; }
    }
}
