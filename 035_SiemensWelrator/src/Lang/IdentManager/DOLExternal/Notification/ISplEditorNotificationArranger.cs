/*
 * Declares how an editor subscribes for a core object to two kinds of notification. One kind is
 * open mode changes of its open mode provider. The other is ident changes of an ident manager.
 * Matching calls undo each subscription.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic.OpenModeProvider;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification
{
    /// <summary>
    /// The spl editor notification arranger, as its users call it.
    /// </summary>
    public interface ISplEditorNotificationArranger
    {
        void UnsubscribeFromOpenModeProviderNotification(ICoreObject coreObject);

        /// <summary>
        /// The handler has the sender and event-arguments shape of a .NET event handler.
        /// </summary>
        void SubscribeForOpenModeChangeNotification(ICoreObject coreObject, IOpenModeProvider openModeProvider, Action<object, EventArgs> openModeProviderOpenModeChanged);

        /// <summary>
        /// The returned cookie stands for this subscription. The handler receives the notification
        /// type, the change type and each changed ident with its extended change type.
        /// </summary>
        IIdentManagerCookie SubscribeForIdentNotification(IIdentManager identManager, NotificationType notificationType, IdentChangeTypes identChangeType, Action<NotificationType, IdentChangeTypes, Dictionary<IIdent, ExtendedIdentChangeTypes>> notificationHandler);

        void TryUnsubscribeFromIdentNotifications(ICoreObject coreObject);
    }
}
