/*
 * Builds the periphery address infos on demand, caches them, and drops the cache when the
 * periphery engine reports a module info change. The handler is attached only while a cache exists
 * and is detached on reset, so the next Get call rebuilds the infos and subscribes again.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressHandling;
using Siemens.Welrator.Safety.Common.FEngineDlc;

namespace Siemens.Welrator.Safety.Core
{
    /// <summary>
    /// Provider for failsafe know-how used to support module addressing
    /// </summary>
    internal class PeripheryAddressInfoManager : IPeripheryAddressInfoManager
    {
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;
        private readonly IFEnginePeripheryBl m_FEnginePeripheryBl;
        private IPlcsPeripheryAddressInfos m_PlcsPeripheryAdressInfos;

        internal PeripheryAddressInfoManager(IFailsafeObjectFactory failsafeObjectFactory, IFEnginePeripheryBl fEnginePeripheryBl)
        {
            m_FailsafeObjectFactory = failsafeObjectFactory;
            m_FEnginePeripheryBl = fEnginePeripheryBl;
        }

        /// <summary>
        /// Method to get or create PlcsPeripheryAdressInfos 
        /// </summary>
        /// <returns>PlcsPeripheryAdressInfos instance</returns>
        public IPlcsPeripheryAddressInfos GetOrCreatePeripheryAdressInfos()
        {
            if (m_PlcsPeripheryAdressInfos == null)
            {
                m_PlcsPeripheryAdressInfos = new PlcsPeripheryAddressInfos(m_FailsafeObjectFactory);
                // Subscribes once per cached instance, so the first change drops the cache and
                // handlers never pile up.
                m_FEnginePeripheryBl.ModuleInfoChanged += OnModuleInfoChanged;
            }
            return m_PlcsPeripheryAdressInfos;
        }

        private void OnModuleInfoChanged(object sender, ModuleInfoChangedEventArgs moduleInfoChangedEventArgs)
        {
            ResetPeripheryAddressInfo();
        }

        private void ResetPeripheryAddressInfo()
        {
            m_PlcsPeripheryAdressInfos = null;
            // Pairs with the subscription made when the cache was built. Later changes are ignored
            // until the infos are requested again.
            m_FEnginePeripheryBl.ModuleInfoChanged -= OnModuleInfoChanged;
        }
    }
}
