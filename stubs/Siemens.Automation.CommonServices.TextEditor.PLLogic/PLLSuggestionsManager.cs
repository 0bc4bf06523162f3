// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor.PLLogic class PLLSuggestionsManager:
// the suggestion marks of a text editor's logic, kept like bookmarks: the list is kept here; a derived manager
// creates the suggestions and reads and writes them as XML.
using System;
using System.Collections.Generic;

namespace Siemens.Automation.CommonServices.TextEditor.PLLogic
{
    public abstract class PLLSuggestionsManager : IPLISuggestionManager, IDisposable
    {
        protected PLLSuggestionsManager(object plLogic)
        {
            PLLogic = plLogic;
            SuggestionList = new List<PLLBookmark>();
        }

        public event EventHandler SuggestionsCreated;

        public event EventHandler<BookmarkEventArgs> SuggestionsRemoved;

        public object PLLogic { get; }

        public IList<PLLBookmark> SuggestionList { get; }

        public void ClearSuggestions()
        {
            SuggestionList.Clear();
        }

        public abstract void ReadXml(string xml);

        public abstract string WriteXml();

        protected abstract PLLBookmark CreateSuggestion(int uId, int uIdOfLine);

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                SuggestionList.Clear();
            }
        }
    }
}
