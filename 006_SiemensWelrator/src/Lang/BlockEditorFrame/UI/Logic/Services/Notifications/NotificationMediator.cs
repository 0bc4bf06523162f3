/*
 * Hands out typed subscriptions to ident, compile-unit, block-interface, IECPL-object and SPL
 * ident notifications, and decides when their delayed invocation runs. Each Subscribe method wraps
 * the caller's handler in a subscription object and registers that object's handler with the
 * matching notification service. It then passes the returned id to OnSubscription, which records
 * the subscription and wires its unsubscribe path. Delayed invocation runs over all recorded
 * subscriptions, in priority order, whenever the undo manager reports executed data changes or a
 * command's root result carries Rollback or Abort. Dispose unhooks those events and unsubscribes
 * every remaining subscription, and any Subscribe call after disposal throws.
 */
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Undo;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Common.Toolbox;
using Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.Services.Notifications.Subscriptions;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Notifications;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Notifications;
using Siemens.Welrator.PlcLanguages.Utilities;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.Services.Notifications
{
    internal class NotificationMediator : INotificationMediator
    {
        #region Fields

        private readonly ICommandProcessorTopMultiCommandEvents m_CommandProcessor;
        private readonly IUndoManager m_UndoManager;
        private readonly IBlockInterfaceNotificationService m_NotificationServiceBlockInterface;
        private readonly INotificationServiceCompileUnits m_NotificationServiceCompileUnits;
        private readonly INotificationServiceIdent m_NotificationServiceIdents;
        private readonly INotificationServiceIecplObjects m_NotificationServiceIecplObjects;

        /// <summary>
        /// Holds every subscription handed out and not yet unsubscribed. InvokeDelayedNotifications
        /// re-sorts it in place by priority, and Dispose expects it to be empty once all
        /// subscriptions have run their unsubscribe callbacks.
        /// </summary>
        private readonly List<ISubscription> m_Subscriptions = new List<ISubscription>();
        /// <summary>
        /// Set only by Dispose(bool). CheckForDisposed reads it to reject new subscriptions, and it
        /// turns a repeat Dispose into a no-op.
        /// </summary>
        private bool m_DisposedValue;

        #endregion Fields

        #region LifeCycle

        internal NotificationMediator(ICommandProcessorTopMultiCommandEvents commandProcessor,
                                      IUndoManager undoManager,
                                      INotificationServiceCompileUnits notificationServiceCompileUnits,
                                      INotificationServiceIdent notificationServiceIdents,
                                      IBlockInterfaceNotificationService notificationServiceBlockInterface,
                                      INotificationServiceIecplObjects notificationServiceIecplObjects)
        {
            m_CommandProcessor = commandProcessor ?? throw new ArgumentNullException(nameof(commandProcessor));
            // Both command processor events share one handler, which looks only at the root
            // command's return code, so a single command and a top multi-command are judged the
            // same way.
            m_CommandProcessor.Executed += OnCommandProcessorExecutedOrTopMulticommandExecuted;
            m_CommandProcessor.TopMulticommandExecuted += OnCommandProcessorExecutedOrTopMulticommandExecuted;

            m_UndoManager = undoManager ?? throw new ArgumentNullException(nameof(undoManager));
            // Unlike the command events, every DataChangesExecuted raise triggers delayed
            // invocation without any check on the event arguments.
            m_UndoManager.DataChangesExecuted += OnDataChangesExecuted;

            m_NotificationServiceCompileUnits = notificationServiceCompileUnits ?? throw new ArgumentNullException(nameof(notificationServiceCompileUnits));
            m_NotificationServiceIdents = notificationServiceIdents ?? throw new ArgumentNullException(nameof(notificationServiceIdents));
            m_NotificationServiceBlockInterface = notificationServiceBlockInterface ?? throw new ArgumentNullException(nameof(notificationServiceBlockInterface));
            m_NotificationServiceIecplObjects = notificationServiceIecplObjects ?? throw new ArgumentNullException(nameof(notificationServiceIecplObjects));
        }

        #endregion LifeCycle

        #region INotificationMediator

        /// <inheritdoc/>
        public ISubscription<IIdentManagerCookie> SubscribeForIdentsOfNet(NotificationType notificationType,
                                                                          IdentChangeTypes changesOfInterest,
                                                                          int netId,
                                                                          Action<ISubscription<IIdentManagerCookie>, NotificationType, IdentChangeTypes, IIdentChanges> notificationHandler,
                                                                          NotificationBehavior notificationBehavior)
        {
            CheckForDisposed();
            // The service calls the subscription, which passes the notification on at once or
            // keeps it for the delayed invocation.
            var subscription = new IdentSubscription(notificationHandler: notificationHandler, notificationBehavior: notificationBehavior);
            // The id returned by the service is stored on the subscription and later handed back
            // to this same service's UnsubscribeNotification.
            var id = m_NotificationServiceIdents.SubscribeForIdentsOfNet(notificationType, changesOfInterest, netId, subscription.NotificationHandler);

            // After this call the subscription is in m_Subscriptions, so it takes part in delayed
            // invocation and is unsubscribed by Dispose.
            OnSubscription(subscription: subscription, id: id, unscubscribeCallback: new WeakAction<IIdentManagerCookie>(m_NotificationServiceIdents.UnsubscribeNotification));

            return subscription;
        }

        /// <inheritdoc/>
        public ISubscription<IIdentManagerCookie> SubscribeForIdentsOfParent(NotificationType notificationType,
                                                                             IdentChangeTypes changesOfInterest,
                                                                             Action<ISubscription<IIdentManagerCookie>, NotificationType, IdentChangeTypes, IIdentChanges> notificationHandler,
                                                                             NotificationBehavior notificationBehavior)
        {
            CheckForDisposed();
            var subscription = new IdentSubscription(notificationHandler: notificationHandler, notificationBehavior: notificationBehavior);
            var id = m_NotificationServiceIdents.SubscribeForIdentsOfParent(notificationType, changesOfInterest, subscription.NotificationHandler);

            OnSubscription(subscription: subscription, id: id, unscubscribeCallback: new WeakAction<IIdentManagerCookie>(m_NotificationServiceIdents.UnsubscribeNotification));

            return subscription;
        }

        /// <inheritdoc/>
        public virtual ISubscription<int> SubscribeForCompileUnit(NotificationType notificationType,
                                                                  CompileUnitChangeTypes changesOfInterest,
                                                                  int netId,
                                                                  Action<ISubscription<int>, NotificationType, CompileUnitChangeTypes, ICompileUnitChanges> notificationHandler,
                                                                  NotificationBehavior notificationBehavior)
        {
            CheckForDisposed();
            var subscription = new CompileUnitSubscription(notificationHandler: notificationHandler, notificationBehavior: notificationBehavior);
            // The compile-unit service returns an int id, so the subscription and its unsubscribe
            // action are typed on int rather than on an ident manager cookie.
            var id = m_NotificationServiceCompileUnits.SubscribeForCompileUnit(notificationType, changesOfInterest, netId, subscription.NotificationHandler);

            OnSubscription(subscription: subscription, id: id, unscubscribeCallback: new WeakAction<int>(m_NotificationServiceCompileUnits.UnsubscribeNotification));

            return subscription;
        }

        /// <inheritdoc/>
        public virtual ISubscription<int> SubscribeForCompileUnitsOfBlock(NotificationType notificationType,
                                                                          CompileUnitChangeTypes changesOfInterest,
                                                                          Action<ISubscription<int>, NotificationType, CompileUnitChangeTypes, ICompileUnitChanges> notificationHandler,
                                                                          NotificationBehavior notificationBehavior)
        {
            CheckForDisposed();
            var subscription = new CompileUnitSubscription(notificationHandler: notificationHandler, notificationBehavior: notificationBehavior);
            var id = m_NotificationServiceCompileUnits.SubscribeForCompileUnitsOfBlock(notificationType, changesOfInterest, subscription.NotificationHandler);

            OnSubscription(subscription: subscription, id: id, unscubscribeCallback: new WeakAction<int>(m_NotificationServiceCompileUnits.UnsubscribeNotification));

            return subscription;
        }

        /// <inheritdoc/>
        public ISubscription<int> SubscribeForBlockInterface(NotificationType notificationType,
                                                             BlockInterfaceChangeType changesOfInterest,
                                                             Action<ISubscription<int>, NotificationType, BlockInterfaceChangeType, IMemberChanges> notificationHandler,
                                                             NotificationBehavior notificationBehavior)
        {
            CheckForDisposed();
            var subscription = new BlockInterfaceSubscription(notificationHandler, notificationBehavior);
            var id = m_NotificationServiceBlockInterface.SubscribeInterface(notificationType, changesOfInterest, subscription.NotificationHandler);

            OnSubscription(subscription: subscription, id: id, unscubscribeCallback: new WeakAction<int>(m_NotificationServiceBlockInterface.UnsubscribeNotification));

            return subscription;
        }

        /// <inheritdoc/>
        public ISubscription<int> SubscribeForIecplObject(NotificationType notificationType,
                                                          IecplObjectChangeTypes changesOfInterest,
                                                          global::Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject iecplObject,
                                                          Action<ISubscription<int>, NotificationType, IecplObjectChangeTypes, IIecplObjectChanges> notificationHandler,
                                                          NotificationBehavior notificationBehavior)
        {
            CheckForDisposed();
            var subscription = new IecplObjectSubscription(notificationHandler: notificationHandler, notificationBehavior: notificationBehavior);
            // The object to watch is passed straight to the IECPL-object service; the mediator
            // keeps only the returned id, not the object.
            var id = m_NotificationServiceIecplObjects.SubscribeForObject(notificationType, changesOfInterest, iecplObject, subscription.NotificationHandler);

            OnSubscription(subscription: subscription, id: id, unscubscribeCallback: new WeakAction<int>(m_NotificationServiceIecplObjects.UnsubscribeNotification));

            return subscription;
        }

        /// <inheritdoc/>
        public ISubscription<IIdentManagerCookie> SubscribeToDelayedSplIdentNotification(NotificationType notificationType,
                                                                                         IdentChangeTypes changeType,
                                                                                         Action<ISubscription<IIdentManagerCookie>,
                                                                                                NotificationType,
                                                                                                IdentChangeTypes, 
                                                                                                Dictionary<Lang.IdentManager.DOLExternal.Ident.IIdent, ExtendedIdentChangeTypes>> notificationHandler,
                                                                                         Lang.IdentManager.DOLInternal.Workflow.IIdentManager identManager)
        {
            CheckForDisposed();
            // The behaviour is fixed to InvokeDelayed, so this subscription only delivers through
            // delayed invocation. The arranger is registered with NotificationType.Delayed and
            // IdentChangeTypes.AllExtended, whatever notificationType and changeType the caller
            // passes.
            var subscription = new SplIdentNotificationSubscription(notificationHandler: notificationHandler, notificationBehavior: NotificationBehavior.InvokeDelayed);
            // The arranger is resolved on each call through the resolver of the given ident
            // manager's working context, not from one of the services injected into the
            // constructor.
            var context = identManager.ExternalContext.ContextObject.GetWorkingContext();
            var notificationArranger = context.DlcResolver.Get<ISplEditorNotificationArranger>();
            var id = notificationArranger.SubscribeForIdentNotification(identManager: identManager,
                                                                        notificationType: NotificationType.Delayed,
                                                                        identChangeType: IdentChangeTypes.AllExtended,
                                                                        notificationHandler: subscription.NotificationHandler);

            OnSubscription(subscription: subscription, id: id, unscubscribeCallback: new WeakAction<IIdentManagerCookie>((identManagerId) =>
            {
                
            }));

            return subscription;
        }

        #region IDisposable

        protected virtual void Dispose(bool disposing)
        {
            if (!m_DisposedValue)
            {
                if (disposing)
                {
                    // Events are unhooked before the subscriptions are released, so no command or
                    // undo event can start delayed invocation while the list is being emptied.
                    m_CommandProcessor.TopMulticommandExecuted -= OnCommandProcessorExecutedOrTopMulticommandExecuted;
                    m_CommandProcessor.Executed -= OnCommandProcessorExecutedOrTopMulticommandExecuted;

                    m_UndoManager.DataChangesExecuted -= OnDataChangesExecuted;

                    // The loop runs over a copy because each unsubscribe callback removes its
                    // entry from m_Subscriptions, and enumerating the list itself while it shrinks
                    // would throw.
                    ISubscription[] copiedSubscriptions = m_Subscriptions.ToArray();
                    foreach (ISubscription subscription in copiedSubscriptions)
                    {
                        subscription.Unsubscribe();
                    }

                    // An entry still present here means its Unsubscribe did not go through the
                    // callback set in OnSubscription. In that case the exception leaves
                    // m_DisposedValue false.
                    if (m_Subscriptions.Count > 0)
                    {
                        throw new InvalidOperationException("Not all subscriptions removed.");
                    }
                }

                m_DisposedValue = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
            // The class declares no finalizer, so this call follows the standard dispose pattern
            // without changing behaviour.
            GC.SuppressFinalize(this);
        }

        #endregion IDisposable

        #endregion INotificationMediator

        /// <summary>
        /// Every Subscribe method calls this first, before it creates a subscription or touches a
        /// notification service.
        /// </summary>
        protected void CheckForDisposed()
        {
            if (m_DisposedValue)
            {
                throw new ObjectDisposedException(nameof(NotificationMediator));
            }
        }

        /// <summary>
        /// The id is assigned before the subscription is added, so any later unsubscribe sees the
        /// service's id. The callback closes over this mediator's list, which ties each
        /// subscription's removal to the mediator that created it.
        /// </summary>
        private void OnSubscription<TId, TChangeTypes, TChanges>(Subscription<TId, TChangeTypes, TChanges> subscription, TId id, WeakAction<TId> unscubscribeCallback)
        {
            subscription.Id = id;
            m_Subscriptions.Add(item: subscription);

            subscription.UnsubscribeCallback = (innerSubscription) =>
            {
                // The service is told first, using the id stored on the subscription, and only
                // then is the entry dropped from the mediator's list.
                unscubscribeCallback.Invoke(innerSubscription.Id);

                if (m_Subscriptions.Contains(item: innerSubscription))
                {
                    m_Subscriptions.Remove(item: innerSubscription);
                }

                // The callback clears itself after one run, so the subscription no longer carries
                // this closure.
                subscription.UnsubscribeCallback = null;
            };
        }

        private void InvokeDelayedNotifications()
        {
            // The sort is ascending, so lower priorities are invoked first. For example,
            // subscriptions with priorities 3, 1 and 2 run as 1, 2, 3. List.Sort is not stable, so
            // the relative order of equal priorities is not guaranteed.
            m_Subscriptions.Sort(comparison: (one, two) =>
            {
                return one.Priority.CompareTo(value: two.Priority);
            });

            // The sort comes before this copy so the copy keeps the sorted order. The copy lets a
            // handler unsubscribe itself or others during invocation without breaking the loop.
            ISubscription[] copiedSubscriptions = m_Subscriptions.ToArray();
            foreach (ISubscription subscription in copiedSubscriptions)
            {
                subscription.InvokeDelayedNotifications();
            }
        }

        /// <summary>
        /// The event arguments are ignored, so every batch of executed data changes triggers one
        /// delayed invocation over all subscriptions.
        /// </summary>
        private void OnDataChangesExecuted(object sender, UndoEventArgs e)
        {
            InvokeDelayedNotifications();
        }

        private void OnCommandProcessorExecutedOrTopMulticommandExecuted(object sender, CommandCancelEventArgs e)
        {
            // A root command that finished without Rollback or Abort in its return code does not
            // trigger delayed invocation here. Those notifications then wait for the next
            // DataChangesExecuted, or for a later command that rolls back or aborts.
            if (MustInvokeDelayedNotificationsForCommand(command: e.RootCommand))
            {
                InvokeDelayedNotifications();
            }
        }

        private static Boolean MustInvokeDelayedNotificationsForCommand(ICommand command)
        {
            // A null root command counts as no trigger. The null check guards both helpers, which
            // read CommandResult without checking.
            return command != null && (IsCommandRolledback(command: command) || IsCommandAbort(command: command));
        }

        private static Boolean IsCommandRolledback(ICommand command)
        {
            // HasFlag tests single bits, so a return code that combines Rollback with other flags
            // still counts. For example, a code of Rollback | Abort satisfies both this helper and
            // IsCommandAbort.
            return command.CommandResult.ReturnCode.HasFlag(flag: CommandReturnCodes.Rollback);
        }

        private static Boolean IsCommandAbort(ICommand command)
        {
            return command.CommandResult.ReturnCode.HasFlag(flag: CommandReturnCodes.Abort);
        }
    }
}
