/*
 * Supplies module infos read from an online controller through one cached observer per controller
 * target. An observer is created on first request and subscribed to its target-deleted event. It
 * is disposed and dropped from the cache when that event fires, so the next request for that
 * target builds a fresh observer.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Events;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;

namespace Siemens.Welrator.Safety.Tia.KnowHow.ModuleAddressMapping
{
    //the information must be acquired by the online observer
    internal class OnlineClassicModuleInfoCollector : IModuleInfoCollector
    {
        private readonly IFailsafeOnlineService m_FailsafeOnlineService;
        /// <summary>
        /// Keyed by controller core object. Entries live until the observer reports its target
        /// deleted.
        /// </summary>
        readonly Dictionary<ICoreObject, IOnlineModuleObserver> m_OnlineModuleObserverCache;


        public OnlineClassicModuleInfoCollector(IFailsafeOnlineService failsafeOnlineService)
        {
            if (failsafeOnlineService == null)
                throw new ArgumentNullException("failsafeOnlineService");

            m_FailsafeOnlineService = failsafeOnlineService;

            m_OnlineModuleObserverCache = new Dictionary<ICoreObject, IOnlineModuleObserver>();
        }


        /// <summary>
        /// The creator callback is not invoked here; the observer returns its own module infos.
        /// Temporary connections are closed between obtaining the observer and asking it for data.
        /// </summary>
        public IEnumerable<IFailsafeModuledataInfo> GetModuleInfos(ICoreObject controllerTarget, Func<ModuleDataCreationInfo, IFailsafeModuledataInfo> moduleInfoCreator)
        {
            var onlineModuleObserver = GetOnlineModuleObserver(controllerTarget);

            m_FailsafeOnlineService.CloseTemporaryConnections();

            return onlineModuleObserver.GetOnlineModuleInfos();
        }


        IOnlineModuleObserver GetOnlineModuleObserver(ICoreObject onlineControllerTarget)
        {
            if (!m_OnlineModuleObserverCache.ContainsKey(onlineControllerTarget))
            {
                IOnlineModuleObserver observer = new OnlineModuleObserver(m_FailsafeOnlineService, onlineControllerTarget);
                observer.OnlineTargetDeleted += OnlineModuleObserverDeleted;

                m_OnlineModuleObserverCache.Add(onlineControllerTarget, observer);
            }

            return m_OnlineModuleObserverCache[onlineControllerTarget];
        }


        /// <summary>
        /// The sender is cast to the concrete observer type, which this class itself creates.
        /// Disposal runs before the cache entry is removed, and the key comes from the observer's
        /// own target property.
        /// </summary>
        void OnlineModuleObserverDeleted(object sender, EventArgs eventArgs)
        {
            var observer = (OnlineModuleObserver)sender;

            DisposeOnlineModuleObserver(observer);

            m_OnlineModuleObserverCache.Remove(observer.OnlineControllerTarget);
        }


        /// <summary>
        /// Unsubscribing first stops this collector from receiving a further deletion event from an
        /// observer it is discarding.
        /// </summary>
        void DisposeOnlineModuleObserver(IOnlineModuleObserver onlineModuleObserver)
        {
            onlineModuleObserver.OnlineTargetDeleted -= OnlineModuleObserverDeleted;
            onlineModuleObserver.Dispose();
        }
    }
}
