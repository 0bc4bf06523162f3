/*
 * Builds a fresh F_AL proxy or online service proxy on every call, each bound to the head module
 * passed in. The factory itself is one shared instance, which GetNoDilProxyFactory returns typed
 * as object.
 */
using Siemens.Welrator.HwConfiguration.FHwcn.Utilities;
using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Devices;
using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Proxies;
using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Proxies.F_AL;
using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Proxies.OnlineServices;

namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic
{
    /// <summary>
    /// Creates the proxies of a head module: its F_AL proxy and its online service proxy.
    /// </summary>
    internal sealed class NoDilProxyFactory : INoDilProxyFactory
    {
        private static readonly NoDilProxyFactory s_Instance = new NoDilProxyFactory();

        private NoDilProxyFactory()
        {
        }

        /// <summary>The factory NoDilFactoryProvider hands out for INoDilProxyFactory.</summary>
        internal static object GetNoDilProxyFactory()
        {
            return s_Instance;
        }

        public IFALProxy CreateFALProxy(IFailsafeNoDilHeadModuleInternal headModule)
        {
            return new FALProxy(headModule);
        }

        /// <summary>
        /// The synchronize job id and the F-address utilities pass unchanged to the new
        /// OnlineServiceProxy.
        /// </summary>
        public IOnlineServiceProxy CreateOnlineProxy(IFailsafeNoDilHeadModuleInternal headModule, int synchronizeJobId, IFAddressUtilities fAddressUtilities)
        {
            return new OnlineServiceProxy(headModule, synchronizeJobId, fAddressUtilities);
        }
    }
}
