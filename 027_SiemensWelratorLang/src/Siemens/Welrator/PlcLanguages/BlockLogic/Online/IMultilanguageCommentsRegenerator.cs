using Siemens.Welrator.PlcLanguages.BlockLogic;
using System.Collections.Generic;
using System.Globalization;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online
{
    internal interface IMultilanguageCommentsRegenerator
    {
        /// <summary>
        /// Comments are matched to compile units by position in the list.
        /// </summary>
        void RegenerateElementComments(IList<string> networkLineComments, ICompileUnitCollection compileUnits);
        /// <summary>
        /// One list serves both cases; isTitle says whether it holds titles or comments.
        /// </summary>
        void RegenerateNetworkCommentsAndTitles(IList<string> networkTitlesOrNetworkComments, ICompileUnitCollection compileUnits, bool isTitle);
        /// <summary>
        /// Result is keyed by tag id, then by culture; loadedCultures holds the cultures by language
        /// name, and cultures not in it yet are added.
        /// </summary>
        IDictionary<uint, IDictionary<CultureInfo, string>> RegenerateTagComments(string tagComments, IDictionary<string, CultureInfo> loadedCultures);
    }
}
