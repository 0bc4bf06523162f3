// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor interface IPLIBookmarkManager: the
// bookmarks of a text editor; tells when bookmarks were created.
using System;

namespace Siemens.Automation.CommonServices.TextEditor
{
    public interface IPLIBookmarkManager
    {
        event EventHandler BookmarksCreated;

        event EventHandler<BookmarkEventArgs> BookmarksRemoved;
    }
}
