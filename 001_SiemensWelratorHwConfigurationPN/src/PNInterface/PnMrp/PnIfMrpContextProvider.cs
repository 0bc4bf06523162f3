/*
 * Creates MRP helper objects on demand, keyed by the interface type the caller asks for, and
 * caches them for later requests. The constructor only registers factory delegates, and a factory
 * may call GetPnIfMrpContext itself, so the helper and PnIfMrpHelper receive the cached navigator
 * rather than new ones. Objects that implement IDisposable are never cached, so each request for
 * such a type builds a new one. A type with no registered factory yields default(T), which is null
 * for the interface types listed.
 */
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.MultipleMrp;
using Siemens.Welrator.HwConfiguration.PNFunctions.PnInterface.PnMrp;
using System;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Common;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PnMrp
{
    internal class PnIfMrpContextProvider: IPnIfMrpContextProvider
    {
        /// <summary>
        /// Maps each supported interface type to the delegate that builds its implementation; the
        /// delegates run only inside GetPnIfMrpContext.
        /// </summary>
        private readonly IDictionary<Type, Func<object>> m_ProviderFactories;
        private readonly IDictionary<Type, object> m_InstanceCache = new Dictionary<Type, object>();

        public PnIfMrpContextProvider()
        {
            m_ProviderFactories = new Dictionary<Type, Func<object>>
            {
                { typeof(IMrpInstanceNavigator), () => new MrpInstanceNavigator() },
                { typeof(IMrpInstanceHelper), () => new MrpInstanceHelper(GetPnIfMrpContext<IMrpInstanceNavigator>()) },
                { typeof(IPnIfMrpHelper), () => new PnIfMrpHelper( GetPnIfMrpContext<IMrpInstanceNavigator>(), GetPnIfMrpContext<IMrpInstanceHelper>() as IMrpInstanceHelperInternal) }
            };
        }

        public T GetPnIfMrpContext<T>()
        {
            var type = typeof(T);
            if (m_InstanceCache.TryGetValue(type, out var instance))
                return (T)instance;

            if (m_ProviderFactories.TryGetValue(type, out var providerFactory))
            {
                var providerInstance = providerFactory();
                // Disposable instances skip the cache, so the caller gets a fresh object on every
                // call for that type.
                if (!(providerInstance is IDisposable))
                    m_InstanceCache.Add(type, providerInstance);
                return (T)providerInstance;
            }
            // Unregistered types fall through here without throwing.
            return default(T);
        }
    }
}
