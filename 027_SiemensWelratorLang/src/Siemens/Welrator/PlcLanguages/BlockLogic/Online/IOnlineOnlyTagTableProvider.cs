using System.Collections.Generic;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online
{
    /// <summary>
    /// Gives the tag tables that exist only on the device (online only) of an online target, as far
    /// as the filter lets them through.
    /// </summary>
    internal interface IOnlineOnlyTagTableProvider
    {
        IReadOnlyCollection<IBrowsable> GetRequestedOnlineOnlys(ICoreObject onlineTarget, IBrowsingFilter filter);
    }
}
