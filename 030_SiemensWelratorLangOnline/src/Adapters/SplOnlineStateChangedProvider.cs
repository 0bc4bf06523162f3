/*
 * Decorates an online-state provider so that H-system targets are handled through their two PLCs.
 * Detailed state queries report connected if either PLC is connected. Registered observers are
 * wrapped in SplOnlineStateChangedObserver, so their updates carry PLC1 instead of the H-system
 * target. A cache pairs each caller's observer with its wrapper, and a later unregister uses it to
 * find the wrapper that the wrapped provider actually holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.DomainServices.OnlineTreeService;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Online.Adapters
{
    internal class SplOnlineStateChangedProvider : ISplOnlineStateChangedProvider, IOnlineStateChangedProvider
    {
        private readonly IOnlineStateChangedProvider m_OnlineStateChangedProvider;
        private readonly IHSystemInformation m_HSysInfo;
        /// <summary>
        /// Pairs of caller observer and wrapper, one entry per registration, so an observer
        /// registered twice has two entries.
        /// </summary>
        private readonly List<Tuple<IOnlineStateChangedObserver, SplOnlineStateChangedObserver>> m_OnlineStateChangedObserverCache = new List<Tuple<IOnlineStateChangedObserver, SplOnlineStateChangedObserver>>();

        internal SplOnlineStateChangedProvider(IOnlineStateChangedProvider changedProvider, IHSystemInformation hSysInfo)
        {
            if (changedProvider == null)
                throw new ArgumentNullException(nameof(changedProvider));

            if (hSysInfo == null)
                throw new ArgumentNullException(nameof(hSysInfo));

            m_OnlineStateChangedProvider = changedProvider;
            m_HSysInfo = hSysInfo;
        }

        /// <summary>
        /// For an H-system this returns PLC1, then PLC2, skipping either one that is null, so the
        /// list can be empty. Any other target yields a one-item list containing just itself.
        /// </summary>
        private IList<ICoreObject> GetOfflineTargets(ICoreObject offlineTarget)
        {
            IList<ICoreObject> offlineTargets = new List<ICoreObject>();
            if (m_HSysInfo.IsHSystem(offlineTarget))
            {
                ICoreObject plc1 = m_HSysInfo.GetPLC1(offlineTarget);
                if (plc1 != null)
                    offlineTargets.Add(plc1);
                ICoreObject plc2 = m_HSysInfo.GetPLC2(offlineTarget);
                if (plc2 != null)
                    offlineTargets.Add(plc2);
            }
            else
            {
                offlineTargets.Add(offlineTarget);
            }
            return offlineTargets;
        }

        TargetDetailedOnlineState IOnlineStateChangedProvider.GetTargetDetailedOnlineState(ICoreObject offlineTarget)
        {
            if (offlineTarget == null)
                throw new ArgumentNullException(nameof(offlineTarget));
            // The first connected PLC wins. For example, PLC1 not connected and PLC2
            // OnlineConnected returns OnlineConnected taken from PLC2.
            foreach (ICoreObject target in GetOfflineTargets(offlineTarget))
            {
                TargetDetailedOnlineState state = m_OnlineStateChangedProvider.GetTargetDetailedOnlineState(target);
                if (state == TargetDetailedOnlineState.OnlineConnected)
                    return state;
            }
            // If no entry is connected, the state of the given target itself is returned, whatever
            // the PLC states were.
            return m_OnlineStateChangedProvider.GetTargetDetailedOnlineState(offlineTarget);
        }

        void IOnlineStateChangedProvider.RegisterForOnlineStateChanged(IOnlineStateChangedObserver onlineStateChangedObserver)
        {
            SplOnlineStateChangedObserver observer = new SplOnlineStateChangedObserver(onlineStateChangedObserver, m_HSysInfo);
            // The pair is cached before registration so that unregister can map the caller's
            // observer to this wrapper.
            m_OnlineStateChangedObserverCache.Add(new Tuple<IOnlineStateChangedObserver, SplOnlineStateChangedObserver>(onlineStateChangedObserver, observer));
            m_OnlineStateChangedProvider.RegisterForOnlineStateChanged(observer);
        }

        void IOnlineStateChangedProvider.UnRegisterForOnlineStateChanged(IOnlineStateChangedObserver onlineStateChangedObserver)
        {
            Tuple<IOnlineStateChangedObserver, SplOnlineStateChangedObserver> observer =
                m_OnlineStateChangedObserverCache.FirstOrDefault(e => e.Item1 == onlineStateChangedObserver);

            // An observer that was never registered, or was already removed, is ignored. Each call
            // removes only the first matching entry.
            if (observer == null)
                return;

            m_OnlineStateChangedProvider.UnRegisterForOnlineStateChanged(observer.Item2);
            m_OnlineStateChangedObserverCache.Remove(observer);
        }
    }
}
