/*
 * Keeps offline/online match results for one controller target up to date while that target is
 * online. The constructor subscribes this instance to online-state and fingerprint notifications
 * and registers a document-change callback, and Dispose removes all three. Document changes and
 * fingerprint changes both go through OnDocumentsChangedInternal. That method checks the online
 * state, passes the matching to the command invoker and broadcasts the result as an
 * OnlineContentUpdatedNotification. A download to the PLC clears the match service, and
 * online-side matching runs on request through MatchOfflineOnlineObjects.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;
using Siemens.Welrator.Lang.Online;
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.Online.Matching;
using Siemens.Welrator.Lang.Online.Notifications;
using Siemens.Welrator.Lang.Online.Notifications.NotificationTypes;
using Siemens.Welrator.Lang.Online.RequiredServices;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online
{
    /// <summary>
    /// Is both a dynamic cache and a consumer of two notification types; its work on block contents
    /// is left to the injected match service and static cache.
    /// </summary>
    internal class OnlinePlusTargetMatchedDocumentDynamicCache : IOnlinePlusTargetMatchedDocumentDynamicCache, IDisposable, INotificationConsumer<OfflineDocumentFingerprintChangeNotification>, INotificationConsumer<OnlineTargetOnlineStateNotification>
    {
        private readonly IOnlinePlusTargetUnmatchedDocumentStaticCache m_StaticCache;
        /// <summary>
        /// Is read again each time it is needed rather than cached, so every check sees the current
        /// state.
        /// </summary>
        private readonly Func<TargetOnlineState> m_GetOnlineState;
        private readonly ISplDocumentNotificationService m_DocumentNotificationService;
        private readonly IOnlineNotificationRegistryService m_NotificationRegistryService;
        private readonly INotificationBroker<OnlineContentUpdatedNotification> m_OnlineContentUpdatedNotificationBroker;
        private readonly ISwControllerTarget m_OnlineControllerTarget;
        private readonly IOnlineCommandInvoke m_OnlineCommandInvoke;
        private readonly IMatchService<SplDocument, SplDocument> m_MatchService;

        public OnlinePlusTargetMatchedDocumentDynamicCache(
            IOnlinePlusTargetUnmatchedDocumentStaticCache staticCache,
            Func<TargetOnlineState> getOnlineState,
            ISplDocumentNotificationService documentNotificationService,
            IMatchService<SplDocument, SplDocument> matchService,
            IOnlineNotificationRegistryService notificationRegistryService,
            INotificationBroker<OnlineContentUpdatedNotification> onlineContentUpdatedNotificationBroker,
            IOnlineCommandInvoke onlineCommandInvoke,
            ISwControllerTarget onlineControllerTarget)
        {
            m_StaticCache = staticCache ?? throw new ArgumentNullException(nameof(staticCache));
            m_GetOnlineState = getOnlineState ?? throw new ArgumentNullException(nameof(getOnlineState));
            m_DocumentNotificationService = documentNotificationService ?? throw new ArgumentNullException(nameof(documentNotificationService));
            m_MatchService = matchService ?? throw new ArgumentNullException(nameof(matchService));
            m_NotificationRegistryService = notificationRegistryService ?? throw new ArgumentNullException(nameof(notificationRegistryService));
            m_OnlineContentUpdatedNotificationBroker = onlineContentUpdatedNotificationBroker ?? throw new ArgumentNullException(nameof(onlineContentUpdatedNotificationBroker));
            m_OnlineCommandInvoke = onlineCommandInvoke ?? throw new ArgumentNullException(nameof(onlineCommandInvoke));
            m_OnlineControllerTarget = onlineControllerTarget ?? throw new ArgumentNullException(nameof(onlineControllerTarget));

            // Passing this before construction ends means notifications can arrive as soon as
            // these calls return, and every field is already set by then.
            m_NotificationRegistryService.Subscribe<OnlineTargetOnlineStateNotification>(onlineControllerTarget, this);
            m_NotificationRegistryService.Subscribe<OfflineDocumentFingerprintChangeNotification>(onlineControllerTarget, this);
            m_DocumentNotificationService.Register(OnDocumentChange);
        }

        /// <summary>
        /// The change scope is ignored. Select is lazy, so the documents are only listed if
        /// matching actually runs.
        /// </summary>
        private void OnDocumentChange(IEnumerable<ISplDocumentChange> changes, SplDocumentChangeScope scope)
        {
            OnDocumentsChangedInternal(changes.Select(x => x.Document));
        }

        /// <summary>
        /// Handles offline document changes notification for changed fingerprint.
        /// </summary>
        /// <param name="notification">Fingerprint changed notification.</param>
        public void OnNotify(OfflineDocumentFingerprintChangeNotification notification)
        {
            OnDocumentsChangedInternal(notification.Documents);
        }

        private void OnDocumentsChangedInternal(IEnumerable<SplDocument> offlineModifiedObjects)
        {
            // Leaving early while not online means no command is queued and the lazy document
            // sequence is never enumerated.
            var state = m_GetOnlineState();
            if (state != TargetOnlineState.Online)
            {
                return;
            }

            m_OnlineCommandInvoke.Invoke(() =>
            {
                // The state is checked again when the invoked action runs, so a change between the
                // two checks skips matching and sends no notification.
                if (m_GetOnlineState() == TargetOnlineState.Online)
                {
                    var result = m_MatchService.MatchOfflineChanges(offlineModifiedObjects);
                    m_OnlineContentUpdatedNotificationBroker.Notify(
                        new OnlineContentUpdatedNotification(result));
                }
            });
        }

        /// <summary>
        /// Undoes the three registrations from the constructor and nothing else; the injected
        /// services are not disposed here.
        /// </summary>
        public void Dispose()
        {
            m_NotificationRegistryService.Unsubscribe<OnlineTargetOnlineStateNotification>(m_OnlineControllerTarget, this);
            m_NotificationRegistryService.Unsubscribe<OfflineDocumentFingerprintChangeNotification>(m_OnlineControllerTarget, this);
            m_DocumentNotificationService.Unregister(OnDocumentChange);
        }

        void INotificationConsumer<OnlineTargetOnlineStateNotification>.OnNotify(OnlineTargetOnlineStateNotification notification)
        {
            // Other transitions leave the existing match results untouched.
            if (notification.Transition != OnlineStateTransition.DownloadToPLC)
            {
                return;
            }

            // Clear matched BOBs/BMCancelled online, because after a download the offline and online contents are the same
            // and we are not notified anymore about offline changes.
            m_MatchService.Clear();
        }

        /// <summary>
        /// The match context is created and disposed through invokeOnMainThread, while the
        /// propagator runs on the calling thread between those two steps.
        /// </summary>
        public void MatchOfflineOnlineObjects(Func<Action, InvocationResult> syncToScopeFunc, Action<Action> invokeOnMainThread)
        {
            if (syncToScopeFunc == null) throw new ArgumentNullException(nameof(syncToScopeFunc));
            if (invokeOnMainThread == null) throw new ArgumentNullException(nameof(invokeOnMainThread));

            // These locals are assigned only inside the delegate, so they are set only if
            // invokeOnMainThread runs it before returning.
            var context = default(IOnlineMatchContext<SplDocument, SplDocument>);
            var matchPropagator = default(Func<bool>);

            invokeOnMainThread(() =>
            {
                context = m_MatchService.CreateMatchContextForOnlineChanges(m_NotificationRegistryService, m_OnlineControllerTarget);
                matchPropagator = context.CreateMatchPropagator(syncToScopeFunc);
            });

            // A null context, because the delegate did not run or the service returned none, means
            // nothing is propagated and nothing needs disposing.
            if (context != null)
            {
                try
                {
                    // The bool result of the propagator is discarded.
                    matchPropagator();
                }
                finally
                {
                    // The context is disposed even if the propagator throws.
                    invokeOnMainThread(() => context.Dispose());
                }
            }
        }

        /// <summary>
        /// Passes the call straight to the static cache and returns its list unchanged; the match
        /// state is not touched.
        /// </summary>
        public IList<IDeferredAction> UpdateOnlineDocumentCoreObjects(Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo.PlcEntityDocuments allDocuments)
        {
            return m_StaticCache.UpdateOnlineDocumentCoreObjects(allDocuments);
        }
    }
}
