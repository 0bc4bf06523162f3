// Stands in for the host framework's Siemens.Automation.SearchReplace.UI.Navigation class NavigateToSearchHitCommandData:
// what a "navigate to search hit" command carries in its arguments (the browsable path of the matched document).
namespace Siemens.Automation.SearchReplace.UI.Navigation
{
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.Basics.Browsing;
    using Siemens.Automation.CommonServices;

    public class NavigateToSearchHitCommandData
    {
        private const string MatchedDocumentBrowsablePathArgument = "MatchedDocumentBrowsablePath";

        private NavigateToSearchHitCommandData(IList<IBrowsable> matchedDocumentBrowsablePath)
        {
            MatchedDocumentBrowsablePath = matchedDocumentBrowsablePath;
        }

        /// <summary>The path from the root down to the browsable of the matched document; empty where the command has none.</summary>
        public IList<IBrowsable> MatchedDocumentBrowsablePath { get; }

        public static NavigateToSearchHitCommandData Parse(ICommand command)
        {
            var path = command?.Arguments?[MatchedDocumentBrowsablePathArgument] as IEnumerable<IBrowsable>;
            return new NavigateToSearchHitCommandData(path?.ToList() ?? new List<IBrowsable>());
        }
    }
}
