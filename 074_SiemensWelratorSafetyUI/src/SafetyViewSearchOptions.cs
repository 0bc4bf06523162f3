using Siemens.Automation.DomainServices.DomainGrid;
namespace Siemens.Welrator.Safety.UI
{
    /// <summary>
    /// Container for a unified set if search options used by some SearchAndReplace input sources
    /// </summary>
    internal class SafetyViewSearchOptions
    {
        /// <summary>
        /// Create a new instance of SafetyViewSearchOptions
        /// </summary>
        /// <param name="searchToken">the pattern to be searched, can be a regular expression pattern</param>
        /// <param name="searchDown">
        /// direction of search. 
        /// true   : forward search, from cursor/selection end to end of table/document; 
        /// false  : backward search, from cursor/selection start to end of table/document
        /// </param>
        /// <param name="matchCase">
        /// case sensitivity of the search. 
        /// true   : case sensitive; 
        /// false  : case insensitive
        /// </param>
        /// <param name="useWildcards">
        /// determines if the search pattern shall be treated as a regular expression. 
        /// true   : search pattern will be used as a regular expression; 
        /// false  : search pattern will be escaped
        /// </param>
        /// <param name="wholeWordsOnly">
        /// determines if only complete matches shall be found.
        /// true   : only whole word matches shall be found
        /// false  : also partial matches shall be found
        /// </param>
        public SafetyViewSearchOptions(string searchToken, bool searchDown, bool matchCase, bool useWildcards, bool wholeWordsOnly)
        {
            // All options are fixed at construction; only BlockTableContext can change afterwards,
            // so a new search needs a new instance.
            SearchToken = searchToken;
            SearchDown = searchDown;
            MatchCase = matchCase;
            UseWildcards = useWildcards;
            WholeWordsOnly = wholeWordsOnly;
        }
        /// <summary>
        /// the pattern to be searched, can be a regular expression pattern
        /// </summary>
        public string SearchToken { get; }
        /// <summary>
        /// determines case sensitivity of the search. 
        /// true  : case sensitive; 
        /// false : case insensitive
        /// </summary>
        public bool MatchCase { get; }
        /// <summary>
        /// determines if the search pattern should be treated as a regular expression. 
        /// true  : search pattern will be used as a regular expression; 
        /// false : search pattern will be escaped
        /// </summary>
        public bool UseWildcards { get; }
        /// <summary>
        /// determines the direction of search
        /// true  : forward search, from cursor/selection end to end of table/document; 
        /// false : backward search, from cursor/selection start to end of table/document
        /// </summary>
        public bool SearchDown { get; }

        /// <summary>
        /// determines if only complete matches shall be found.
        /// true   : only whole word matches shall be found
        /// false  : also partial matches shall be found
        /// </summary>
        public bool WholeWordsOnly { get; }

        /// <summary>
        /// Blocktablecontext that was walked last during 
        /// FailSafeShowPanelView.StartSearch and FailSafeShowPanelView.StartNextSearch.
        /// </summary>
        public IDomainGridContext BlockTableContext { get; set; }
    }
}
