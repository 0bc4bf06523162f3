/*
 * Reports the cultures in use on an online target as a sequence of CultureInfo.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Siemens.Welrator.Lang.Online.OnlineLogic
{
    internal interface IOnlineTargetCultureService
    {
        IEnumerable<CultureInfo> GetUsedCultures();
    }
}
