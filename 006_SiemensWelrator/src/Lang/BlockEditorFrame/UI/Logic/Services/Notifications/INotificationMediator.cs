/*
 * Declares one place to subscribe to change notifications of idents, compile units, the block
 * interface and single IECPL objects. Each Subscribe method takes a notification type, the change
 * kinds of interest, a handler and, for most, a NotificationBehavior that chooses immediate or
 * delayed invocation. It returns an ISubscription whose Id is an ident manager cookie for ident
 * subscriptions and an int otherwise. The handler receives that same subscription first, then the
 * notification type, the change kinds and the change details. The mediator itself is disposable.
 */
using System;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Notifications;
using Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.Services.Notifications.Subscriptions;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Notifications;

namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.Services.Notifications
{
    public interface INotificationMediator : IDisposable
    {
        /// <summary>
        /// netId picks the network whose idents are watched; because the handler gets its own
        /// subscription, it can call Unsubscribe on it from inside the callback.
        /// </summary>
        ISubscription<IIdentManagerCookie> SubscribeForIdentsOfNet(
            NotificationType notificationType,
            IdentChangeTypes changesOfInterest,
            int netId,
            Action<ISubscription<IIdentManagerCookie>, NotificationType, IdentChangeTypes, IIdentChanges> notificationHandler,
            NotificationBehavior notificationBehavior);

        /// <summary>
        /// Same as the per-network form but without a netId.
        /// </summary>
        ISubscription<IIdentManagerCookie> SubscribeForIdentsOfParent(
            NotificationType notificationType,
            IdentChangeTypes changesOfInterest,
            Action<ISubscription<IIdentManagerCookie>, NotificationType, IdentChangeTypes, IIdentChanges> notificationHandler,
            NotificationBehavior notificationBehavior);

        /// <summary>
        /// Compile-unit changes of the network given by netId.
        /// </summary>
        ISubscription<int> SubscribeForCompileUnit(
            NotificationType notificationType,
            CompileUnitChangeTypes changesOfInterest,
            int netId,
            Action<ISubscription<int>, NotificationType, CompileUnitChangeTypes, ICompileUnitChanges> notificationHandler,
            NotificationBehavior notificationBehavior);

        /// <summary>
        /// Block-wide form of the compile-unit subscription, without a netId.
        /// </summary>
        ISubscription<int> SubscribeForCompileUnitsOfBlock(
            NotificationType notificationType,
            CompileUnitChangeTypes changesOfInterest,
            Action<ISubscription<int>, NotificationType, CompileUnitChangeTypes, ICompileUnitChanges> notificationHandler,
            NotificationBehavior notificationBehavior);

        /// <summary>
        /// Block interface changes arrive as IMemberChanges and are filtered by a single
        /// BlockInterfaceChangeType.
        /// </summary>
        ISubscription<int> SubscribeForBlockInterface(
           NotificationType notificationType,
           BlockInterfaceChangeType changesOfInterest,
           Action<ISubscription<int>, NotificationType, BlockInterfaceChangeType, IMemberChanges> notificationHandler,
           NotificationBehavior notificationBehavior);

        /// <summary>
        /// Watches only the passed iecplObject.
        /// </summary>
        ISubscription<int> SubscribeForIecplObject(
            NotificationType notificationType,
            IecplObjectChangeTypes changesOfInterest,
            IIECPLObject iecplObject,
            Action<ISubscription<int>, NotificationType, IecplObjectChangeTypes, IIecplObjectChanges> notificationHandler,
            NotificationBehavior notificationBehavior);

        /// <summary>
        /// subscribe to a notification for the given change type to which a subscription is returned.<br/>
        /// The notification is delayed until the type system of the passed ident manager is available.
        /// </summary>
        /// <param name="identManager">The ident manager containing the type system to use for processing the notification.</param>
        ISubscription<IIdentManagerCookie> SubscribeToDelayedSplIdentNotification(
            NotificationType notificationType,
            IdentChangeTypes changeType,
            Action<ISubscription<IIdentManagerCookie>, NotificationType, IdentChangeTypes, System.Collections.Generic.Dictionary<IIdent, ExtendedIdentChangeTypes>> notificationHandler,
             Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager identManager);
    }
}
