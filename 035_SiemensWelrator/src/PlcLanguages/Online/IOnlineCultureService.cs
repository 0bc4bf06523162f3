using System.Collections.Generic;
using System.Globalization;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.Online
{
    /// <summary>
    /// The cultures (languages) of the texts loaded into the online target of a core object, as the online culture DLC offers them.
    /// </summary>
    public interface IOnlineCultureService
    {
        IEnumerable<CultureInfo> GetUsedCultures(ICoreObject targetCoreObj);

        bool IsUsedCulture(ICoreObject targetCoreObj, CultureInfo culture);
    }
}
