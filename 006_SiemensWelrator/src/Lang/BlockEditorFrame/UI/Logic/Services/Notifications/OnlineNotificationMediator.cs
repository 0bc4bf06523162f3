using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Undo;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.Services.Notifications.Subscriptions;
using Siemens.Welrator.PlcLanguages.BlockLogic.Notifications;
using IdentNotifications = Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;

namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.Services.Notifications
{
  /// <summary>
  /// An INotificationMediator not supporting compile unit notifications.
  /// </summary>
  internal class OnlineNotificationMediator : NotificationMediator
  {
    /// <summary>
    /// Every service is handed to the base class, so notifications for identifiers, the block
    /// interface and objects still work. Only the compile-unit subscriptions are replaced.
    /// </summary>
    internal OnlineNotificationMediator(ICommandProcessorTopMultiCommandEvents commandProcessor,
                                        IUndoManager undoManager,
                                        INotificationServiceCompileUnits notificationServiceCompileUnits,
                                        IdentNotifications.INotificationServiceIdent notificationServiceIdents,
                                        Lang.PLInternal.BlockInterface.Notifications.IBlockInterfaceNotificationService notificationServiceBlockInterface,
                                        INotificationServiceIecplObjects notificationServiceIecplObjects)
      : base(commandProcessor, undoManager, notificationServiceCompileUnits, notificationServiceIdents, notificationServiceBlockInterface, notificationServiceIecplObjects)
    {
      // The check runs after base construction, so it sees whatever state the base constructor has
      // set.
      CheckForDisposed();
    }

    /// <summary>
    /// Do not subscribe for notifications of one compile unit if the code block is not writable.
    /// </summary>
    /// <param name="notificationType">Type of the notification.</param>
    /// <param name="changesOfInterest">The particular changes of compile unit, the handler is interested in</param>
    /// <param name="netId">he id of the compile unit of interest.</param>
    /// <param name="notificationHandler">The notification action method.</param>
    /// <param name="notificationBehavior">The behavior of the notification callback.</param>
    /// <returns>An empty subscription</returns>
    public override ISubscription<int> SubscribeForCompileUnit(NotificationType notificationType,
                                                               CompileUnitChangeTypes changesOfInterest,
                                                               int netId,
                                                               System.Action<ISubscription<int>,
                                                               NotificationType,
                                                               CompileUnitChangeTypes,
                                                               ICompileUnitChanges> notificationHandler,
                                                               NotificationBehavior notificationBehavior)
    {
      // Use after disposal is still detected even though nothing is subscribed, which keeps this
      // class consistent with the base mediator.
      CheckForDisposed();

      // The handler is never stored, so it is never called. The returned shared null subscription
      // also means callers cannot tell that the subscription was skipped.
      return NullSubscription<int>.Instance;
    }

    /// <summary>
    /// Do not subscribe for notifications of all code block's compile units if the code block is not writable.
    /// </summary>
    /// <param name="notificationType">Type of the notification.</param>
    /// <param name="changesOfInterest">The particular changes of compile unit, the handler is interested in</param>
    /// <param name="notificationHandler">The notification action method.</param>
    /// <param name="notificationBehavior">The behavior of the notification callback.</param>
    /// <returns>An empty subscription</returns>
    public override ISubscription<int> SubscribeForCompileUnitsOfBlock(NotificationType notificationType, 
                                                                       CompileUnitChangeTypes changesOfInterest, 
                                                                       System.Action<ISubscription<int>, 
                                                                       NotificationType, 
                                                                       CompileUnitChangeTypes, 
                                                                       ICompileUnitChanges> notificationHandler, 
                                                                       NotificationBehavior notificationBehavior)
    {
      CheckForDisposed();

      // Subscribing to all compile units of the block is suppressed in the same way, returning the
      // same shared instance.
      return NullSubscription<int>.Instance;
    }
  }
}
