using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.Editor.Logic;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Notifications;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Notifications;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.Services.Notifications
{
  /// <summary>
  /// A Factory for creating an INotificationMediator.
  /// </summary>
  internal static class NotificationMediatorFactory
  {
    /// <summary>
    /// Create a NotificationMediator.
    /// </summary>
    /// <param name="editorLogic">the EditorLogic.</param>
    /// <returns>the NotificationMediator.</returns>
    internal static INotificationMediator Create(BlockEditorLogicBase editorLogic)
    {
      // Get the command processor.
      var commandProcessor = (ICommandProcessorTopMultiCommandEvents)editorLogic.WorkingContext.GetCommonService<ICommandProcessor>();

      // Get the undo manager.
      var undoManager = editorLogic.UndoManager;

      // Get the notification service of compile units.
      var codeBlock = editorLogic.CodeBlock;
      // The "as" casts yield null when a service is not registered. Those nulls are passed on to
      // the mediator unchecked here.
      var notificationServiceCompileUnits = codeBlock.GetLanguageService(typeof(INotificationServiceCompileUnits)) as INotificationServiceCompileUnits;

      // Get the notification service of idents.
      var notificationServiceIdents = codeBlock.IdentManager.GetService(typeof(Lang.IdentManager.DOLExternal.Notification.INotificationServiceIdent)) as Lang.IdentManager.DOLExternal.Notification.INotificationServiceIdent;

      // Get the notification service of block interfaces.
      var notificationServiceBlockInterface = codeBlock.BlockInterface.GetService(typeof(IBlockInterfaceNotificationService)) as IBlockInterfaceNotificationService;

      // Get the notification service of IecplObjects.
      var notificationServiceIecplObjects = editorLogic.WorkingContext.GetCommonService<PlcLanguages.BlockLogic.Notifications.INotificationServiceIecplObjects>();

      // Blocks opened from a running device get a mediator that ignores per-compile-unit
      // subscriptions. All other service wiring is identical for both mediator kinds.
      if (codeBlock.IsOnlineBlock())
      {
        return new OnlineNotificationMediator(commandProcessor, undoManager, notificationServiceCompileUnits, notificationServiceIdents, notificationServiceBlockInterface, notificationServiceIecplObjects);
      }

      // Offline blocks get the full mediator with all subscriptions active.
      return new NotificationMediator(commandProcessor, undoManager, notificationServiceCompileUnits, notificationServiceIdents, notificationServiceBlockInterface, notificationServiceIecplObjects);
    }
  }
}
