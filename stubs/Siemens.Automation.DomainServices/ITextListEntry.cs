// Stands in for the host framework's domain services: an entry of a text list, its text in each language.
using System.Collections.Generic;
using System.Globalization;

namespace Siemens.Automation.DomainServices
{
    public interface ITextListEntry
    {
        /// <summary>The text in the culture; null or empty if the entry has none in it.</summary>
        string GetText(CultureInfo culture);

        /// <summary>The cultures the entry has a text in.</summary>
        IEnumerable<CultureInfo> GetAllCultures();
    }
}
