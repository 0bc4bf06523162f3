/*
 * Adds invalidation for go-online connections; caching is active only while the service holds an
 * IGoOnlineConnection. The constructor subscribes to the service's data-changed event and to
 * online-state and multi-ES events for the offline controller target, and any of these can empty
 * the whole cache. A data change also seeds the new password data and overall signature when the
 * event carries them. OnDispose unsubscribes and empties the cache.
 */
using System;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Tia.OnlineService.Connections;

namespace Siemens.Welrator.Safety.Tia.OnlineService.Caching
{
    internal abstract class OnlineServiceGoOnlineCacheBase : OnlineServiceCacheBase
    {
        private readonly IOnlineEventProvider m_OnlineEventProvider;

        protected OnlineServiceGoOnlineCacheBase(IFailsafeOnlineService failsafeOnlineService, IOnlineEventProvider onlineEventProvider)
            : base(failsafeOnlineService)
        {
            if (onlineEventProvider == null) throw new ArgumentNullException(nameof(onlineEventProvider));

            FailsafeOnlineService.FailsafeOnlineDataChanged += OnFailsafeOnlineDataChanged;
            m_OnlineEventProvider = onlineEventProvider;
            m_OnlineEventProvider.SubscribeOnlineStateChangedEvent(FailsafeOnlineService.OfflineControllerTarget, OnConnectionStateChanged, OnlineEventPriority.EventHandled);
            m_OnlineEventProvider.SubscribeMultiESChangeEvent(FailsafeOnlineService.OfflineControllerTarget, MultiEsChange);
        }

        protected override bool IsCachingActive()
        {
            return FailsafeOnlineService.FailsafeConnection is IGoOnlineConnection;
        }

        protected override void OnDispose(bool disposing)
        {
            if (!Disposed)
            {
                // Disposed is set from the argument, so only a call with true, as made by Dispose,
                // stops later calls from running this block again.
                Disposed = disposing;

                FailsafeOnlineService.FailsafeOnlineDataChanged -= OnFailsafeOnlineDataChanged;
                // The multi-ES change event is unsubscribed here as well.
                m_OnlineEventProvider.UnSubscribeMultiESChangeEvent(FailsafeOnlineService.OfflineControllerTarget, MultiEsChange);
                m_OnlineEventProvider.UnsubscribeOnlineStateChangedEvent(FailsafeOnlineService.FailsafeConnection.OfflineControllerTarget, OnConnectionStateChanged);
                SetCacheOutOfDate();
            }
        }

        private void OnConnectionStateChanged(OnlineState onlineState, ICoreObject onlineTarget)
        {
            // Only the change to NotOnline clears the cache; other states leave it as it is.
            if (onlineState == OnlineState.NotOnline)
            {
                SetCacheOutOfDate();
            }
        }

        private void OnFailsafeOnlineDataChanged(object sender, OnlineDataChangedStatusEventArgs e)
        {
            // Clearing comes first, so the two writes below act as fresh adds; they take effect
            // only while caching is active.
            SetCacheOutOfDate();

            var extendedEventArgs = e as ExtendedOnlineDataChangedStatusEventArgs;
            if (extendedEventArgs == null)
            {
                return;
            }

            ChangedOnlineData changedOnlineData;
            if (!extendedEventArgs.TryGetChangedOnlineData(out changedOnlineData))
            {
                return;
            }

            var newPasswordValue = changedOnlineData.OnlinePasswordData;
            SetOnlineAttributeAndReplaceIfExists(AttributesFilter.EmptyFilter, OnlineServiceCacheAttributes.OnlinePasswordData, newPasswordValue);

            var newOverallSignatureValue = changedOnlineData.OverAllSignature;
            SetOnlineAttributeAndReplaceIfExists(AttributesFilter.SignatureFilter, OnlineServiceCacheAttributes.OverallSignature, newOverallSignatureValue);
        }

        private void MultiEsChange(OnlineValueChanged valueChange)
        {
            // Only a change of assigned instances clears the cache.
            if (valueChange.HasFlag(OnlineValueChanged.AssignedInstances))
            {
                SetCacheOutOfDate();
            }
        }

        private void SetCacheOutOfDate()
        {
            // Values that implement IDisposable are disposed before the dictionaries are cleared;
            // other values are simply dropped.
            foreach (var disposableCacheValue in CachedValuesList.Values.SelectMany(cacheElement => cacheElement.Values.OfType<IDisposable>()))
            {
                disposableCacheValue.Dispose();
            }
            CachedValuesList.Clear();
        }
    }
}
