/*
 * Extends the unmatched static document cache with matching of offline and online objects. It also
 * consumes online-state notifications and offline document fingerprint change notifications, and
 * because it is IDisposable, whoever owns it must dispose of it.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;
using Siemens.Welrator.Lang.Online.Notifications;
using Siemens.Welrator.Lang.Online.Notifications.NotificationTypes;
using Siemens.Welrator.Lang.Online.RequiredServices;
using System;
using Scope = Siemens.Automation.DomainObject.DomainObjectScope;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online
{
    internal interface IOnlinePlusTargetMatchedDocumentDynamicCache : IOnlinePlusTargetUnmatchedDocumentStaticCache,
        INotificationConsumer<OnlineTargetOnlineStateNotification>,
        INotificationConsumer<OfflineDocumentFingerprintChangeNotification>,
        IDisposable
    {
        /// <summary>
        /// The caller supplies two delegates: one that runs an action in sync with a scope and
        /// returns an InvocationResult, and one that runs an action on the main thread.
        /// </summary>
        void MatchOfflineOnlineObjects(Func<Action, InvocationResult> syncToScopeFunc, Action<Action> invokeOnMainThread);
    }
}
