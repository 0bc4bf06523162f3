using System.Collections.Generic;
using System.Globalization;
using Siemens.Welrator.Lang.Online.DomainModel;

namespace Siemens.Welrator.Lang.Online.OfferedServices
{
    /// <summary>
    /// The cultures (languages) of the texts loaded into an online target.
    /// </summary>
    public interface IOnlineCultureService
    {
        IEnumerable<CultureInfo> GetUsedCultures(ISwControllerTarget onlineTarget);
    }
}
