/*
 * Caches which failsafe module covers which address range on one CPU, so an operand or address can
 * be mapped back to its module. The map is built lazily on the first lookup from the
 * address-module know-how of the CPU's failsafe online service. It is dropped whenever the online
 * data changes or a multi-ES change is reported, and rebuilt on the next lookup. The constructor
 * subscribes to both notifications and Dispose unsubscribes from them, so each instance must be
 * disposed to release its handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressHandling;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Safety.Tia.DebugService
{
    class FailsafeDebugCache : IFailsafeDebugCache, IDisposable
    {
        private readonly IFOnlineDlc m_FOnlineDlc;
        private readonly IFailsafeDebugBlFactory m_DebugBlFactory;
        private readonly Func<ICoreObject, IOnlineEventProvider> m_OnlineEventProvider;
        
        private readonly IFailsafeKnowHowFactory m_FailsafeKnowHowFactory;
        private IDictionary<IFailsafeModuledataInfo, IFailsafeModuleAddressRange> m_ModuleInfoToAddressRangeMap;

        /// <summary>
        /// A null field means the map has not been built yet or has been invalidated. The getter
        /// then rebuilds it through the online service that the DLC returns at that moment.
        /// </summary>
        private IDictionary<IFailsafeModuledataInfo, IFailsafeModuleAddressRange> CachedOnlineModuleInfosMap
        {
            get
            {
                return m_ModuleInfoToAddressRangeMap ?? (m_ModuleInfoToAddressRangeMap = GenerateModuleInfoCache(GetAddressModuleKnowHow(FailsafeOnlineService), OnlineTarget));
            }
        }

        /// <summary>
        /// Looked up on every access rather than stored, so subscribing and Dispose both work on
        /// the service the DLC currently returns for OnlineTarget.
        /// </summary>
        private IFailsafeOnlineService FailsafeOnlineService => m_FOnlineDlc.GetOrCreateFailsafeOnlineService(OnlineTarget);
        public ICoreObject OnlineTarget { get; }

        internal FailsafeDebugCache(
            IFOnlineDlc fOnlineDlc,
            IFailsafeKnowHowFactory failsafeKnowHowFactory,
            IFailsafeDebugBlFactory debugBlFactory,
            IClassifier classifier,
            ICoreObject cpu,
            Func<ICoreObject, IOnlineEventProvider> onlineEventProvider)
        {
            // Only these four arguments are checked. The event provider delegate and cpu are used
            // as given, and the delegate is invoked during construction.
            if (fOnlineDlc == null)
                throw new ArgumentNullException(nameof(fOnlineDlc));
            if (failsafeKnowHowFactory == null)
                throw new ArgumentNullException(nameof(failsafeKnowHowFactory));
            if (debugBlFactory == null)
                throw new ArgumentNullException(nameof(debugBlFactory));
            if (classifier == null)
                throw new ArgumentNullException(nameof(classifier));

            m_FailsafeKnowHowFactory = failsafeKnowHowFactory;
            m_FOnlineDlc = fOnlineDlc;
            m_DebugBlFactory = debugBlFactory;
            m_OnlineEventProvider = onlineEventProvider;
            OnlineTarget = cpu;
            // Because the handlers are attached here, the cache starts tracking invalidations as
            // soon as it exists.
            RegisterOnlineDataChangedEvent();
        }

        private void RegisterOnlineDataChangedEvent()
        {
            FailsafeOnlineService.FailsafeOnlineDataChanged += OnFailsafeOnlineDataChanged;
            var currentCpu = FailsafeOnlineService.OfflineControllerTarget;
            // The multi-ES subscription is made for the online service's offline controller
            // target, not for OnlineTarget itself.
            m_OnlineEventProvider(currentCpu).SubscribeMultiESChangeEvent(currentCpu, MultiEsChangedCallBack);
        }

        public IFailsafeModuledataInfo GetOnlineModuleInfoByAddress(ISimpleAccess operand)
        {
            return GetOnlineModuleInfoByAddress(CreateFAddress(operand));
        }

        public IFailsafeModuledataInfo GetOnlineModuleInfoByAddress(IFailsafeAddress failsafeAddress)
        {
            // Scans the modules linearly, and the first range that contains the address wins, in
            // dictionary enumeration order. If no range contains it, the default pair is returned
            // and its Key is null.
            return CachedOnlineModuleInfosMap.FirstOrDefault(t => t.Value.Contains(failsafeAddress)).Key;
        }

        public void Dispose()
        {
            FailsafeOnlineService.FailsafeOnlineDataChanged -= OnFailsafeOnlineDataChanged;
            var currentCpu = FailsafeOnlineService.OfflineControllerTarget;
            // To remove the subscription, this must use the same controller target and the same
            // callback as the registration.
            m_OnlineEventProvider(currentCpu).UnSubscribeMultiESChangeEvent(currentCpu, MultiEsChangedCallBack);
        }

        private void RefreshModuleInfoCache()
        {
            // Only clears the map. The rebuild is deferred to the next lookup, so several changes
            // in a row cost a single rebuild.
            m_ModuleInfoToAddressRangeMap = null;
        }

        private static IDictionary<IFailsafeModuledataInfo, IFailsafeModuleAddressRange> GenerateModuleInfoCache(IAddressModuleKnowHow addressModuleKnowHow, ICoreObject onlineTarget)
        {
            IDictionary<IFailsafeModuledataInfo, IFailsafeModuleAddressRange> moduleInfoMap = new Dictionary<IFailsafeModuledataInfo, IFailsafeModuleAddressRange>();
            foreach (var moduleInfo in addressModuleKnowHow.GetModuleInfos(onlineTarget))
            {
                // The i pair and the q pair are fetched with different arguments and passed in
                // that order to the range.
                var iStartAddress = moduleInfo.GetStartAddress(OperandRange.OffStartAddress);
                var iEndAddress = moduleInfo.GetEndAddress(true);
                var qStartAddress = moduleInfo.GetStartAddress(OperandRange.OffEndAddress);
                var qEndAddress = moduleInfo.GetEndAddress(false);

                // Add throws if GetModuleInfos yields the same module info twice.
                moduleInfoMap.Add(moduleInfo, new FailsafeModuleAddressRange(iStartAddress, iEndAddress, qStartAddress, qEndAddress));
            }
            return moduleInfoMap;
        }

        private IAddressModuleKnowHow GetAddressModuleKnowHow(IFailsafeOnlineService failsafeOnlineService)
        {
            return m_FailsafeKnowHowFactory.GetAddressModuleKnowHow(OnlineTarget, failsafeOnlineService);
        }

        private void OnFailsafeOnlineDataChanged(object sender, OnlineDataChangedStatusEventArgs e)
        {
            RefreshModuleInfoCache();
        }

        private void MultiEsChangedCallBack(OnlineValueChanged valueChange)
        {
            // Other flags in the value change are ignored and leave the map in place.
            if (valueChange.HasFlag(OnlineValueChanged.MultiESChange))
            {
                RefreshModuleInfoCache();
            }
        }

        private IFailsafeAddress CreateFAddress(ISimpleAccess simpleAccess)
        {
            // AbsOffset is split by 8 into byte and bit, so an offset of 19 gives byte 2 and bit
            // 3.
            return m_DebugBlFactory.CreateFailsafeAddress(simpleAccess.Range, (int)simpleAccess.AbsOffset / 8, (int)simpleAccess.AbsOffset % 8);
        }
    }
}
