/*
 * Observes online-state updates and turns each target's detailed state into one of three
 * callbacks: gone online, going offline or gone offline. The constructor requires the provider and
 * all three delegates, passing each through ExceptionHelper.ThrowIfNull. For every update the
 * provider is asked for the target's current state, so the callback reflects the state at the time
 * of the query. Dispose clears every reference, so updates must not arrive after it.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.DomainServices.OnlineTreeService;
using Siemens.Automation.ObjectFrame;

namespace Siemens.TechTrace.Editor.Common.OnlineService
{
    internal sealed class OnlineStateChangeNotification : IOnlineStateChangedObserver, IDisposable
    {
        private IOnlineStateChangedProvider m_StateChangedProvider;
        private Action<ICoreObject> m_OnGoneOnline;
        private Action<ICoreObject> m_OnGoingOffline;
        private Action<ICoreObject> m_OnGoneOffline;
        public OnlineStateChangeNotification(IOnlineStateChangedProvider stateChangedProvider,
            Action<ICoreObject> onGoneOnline, Action<ICoreObject> onGoingOffline, Action<ICoreObject> onGoneOffline)
        {
            ExceptionHelper.ThrowIfNull(stateChangedProvider, nameof(stateChangedProvider));
            ExceptionHelper.ThrowIfNull(onGoneOnline, nameof(onGoneOnline));
            ExceptionHelper.ThrowIfNull(onGoingOffline, nameof(onGoingOffline));
            ExceptionHelper.ThrowIfNull(onGoneOffline, nameof(onGoneOffline));
            m_StateChangedProvider = stateChangedProvider;
            m_OnGoneOnline = onGoneOnline;
            m_OnGoingOffline = onGoingOffline;
            m_OnGoneOffline = onGoneOffline;
        }

        /// <summary>
        /// Targets in any other state are skipped, and each target triggers at most one callback.
        /// </summary>
        void IOnlineStateChangedObserver.OnlineStateUpdate(IList<ICoreObject> targetList)
        {
            foreach (var target in targetList)
            {
                var state = m_StateChangedProvider.GetTargetDetailedOnlineState(target);
                // OnlineUpDevice maps to gone online, OnlingDown to going offline, and Offline to
                // gone offline.
                if (state == TargetDetailedOnlineState.OnlineUpDevice)
                {
                    m_OnGoneOnline(target);
                }
                else if (state == TargetDetailedOnlineState.OnlingDown)
                {
                    m_OnGoingOffline(target);
                }
                else if (state == TargetDetailedOnlineState.Offline)
                {
                    m_OnGoneOffline(target);
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// With disposing false nothing is released, and no finalizer calls this method.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_StateChangedProvider = null;
                m_OnGoneOnline = null;
                m_OnGoingOffline = null;
                m_OnGoneOffline = null;
            }
        }
    }
}
