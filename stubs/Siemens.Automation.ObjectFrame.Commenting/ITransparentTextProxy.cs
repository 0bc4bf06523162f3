// Stands in for the host framework's Siemens.Automation.ObjectFrame.Commenting interface ITransparentTextProxy: a
// multilingual text (e.g. a comment) of an object, with its text category, read per culture.
using System.Collections.Generic;
using System.Globalization;
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Automation.ObjectFrame.Commenting
{
    public interface ITransparentTextProxy
    {
        IBrowsable Category { get; }

        bool IsFormatted { get; }

        bool IsReadOnly { get; }

        int AddToFixedList(IBrowsable browsable);

        string GetOpenLink(IBrowsable source, string domaintype, IBrowsable destination);

        string GetText(CultureInfo cultureInfo);

        IEnumerable<KeyValuePair<CultureInfo, string>> GetTexts(IEnumerable<CultureInfo> culturesToCheck, bool returnDefaults);

        bool IsDefaultText(CultureInfo cultureInfo);
    }
}
