/*
 * Declares a retain discovery that returns a bool along with a maximum retain value in an out int,
 * and a context that supplies the offline target, the online target and the load common data.
 */
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.Online
{
    internal interface IHwRetainDiscovery
    {
        bool GetMaxRetain(IHwRetainDiscoveryContext context, out int maxRetain);
    }

    internal interface IHwRetainDiscoveryContext
    {
        ICoreObject GetOfflineTarget();
        ICoreObject GetOnlineTarget();
        ILoadCommonData GetLoadCommonData();
    }
}
