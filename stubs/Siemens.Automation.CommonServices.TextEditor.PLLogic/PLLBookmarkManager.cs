// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor.PLLogic class PLLBookmarkManager:
// the bookmarks of a text editor's logic. The list of bookmarks is kept here; a derived manager creates the
// bookmarks and reads and writes them as XML.
using System;
using System.Collections.Generic;

namespace Siemens.Automation.CommonServices.TextEditor.PLLogic
{
    public abstract class PLLBookmarkManager : IPLIBookmarkManager, IDisposable
    {
        protected PLLBookmarkManager(object plLogic)
        {
            PLLogic = plLogic;
            BookmarkList = new List<PLLBookmark>();
        }

        public event EventHandler BookmarksCreated;

        public event EventHandler<BookmarkEventArgs> BookmarksRemoved;

        public object PLLogic { get; }

        public IList<PLLBookmark> BookmarkList { get; }

        public void ClearBookmarks()
        {
            BookmarkList.Clear();
        }

        public abstract void ReadXml(string xml);

        public abstract string WriteXml();

        protected abstract PLLBookmark CreateBookmark(int uId, int uIdOfLine);

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                BookmarkList.Clear();
            }
        }
    }
}
