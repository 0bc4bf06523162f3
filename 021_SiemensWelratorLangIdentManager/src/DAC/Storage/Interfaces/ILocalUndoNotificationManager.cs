using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Notification;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces
{
   /// <summary>
   /// Interface for notifications on the local undo stack handled by the IdentContainer.
   /// </summary>
   internal interface ILocalUndoNotificationManager
   {
      /// <summary>
      /// Subscribes the NotificationManager to the local undo stack
      /// </summary>
      void Subscribe();

      /// <summary>
      /// Unsubscribes the NotificationManager from the local undo stack
      /// </summary>
      void Unsubscribe();

      /// <summary>
      /// Determines whether the NotificationManager is subscribed to the local undo stack
      /// </summary>
      bool IsSubscribed { get; }

      /// <summary>
      /// Determines whether a global undo has been performed
      /// </summary>
      bool PerformingUndo { get; set; }

      /// <summary>
      /// Identifier of the IdentContainer the NotificationManager is responsible for handling undo notifications.
      /// </summary>
      ObjectId IdentContainerId { get; }

      /// <summary>
      /// Context of the identContainer - used to subscribe on the global notifications stack
      /// </summary>
      ICoreContext Context { get; }

      /// <summary>
      /// Handles the undo notifications for the IdentContainer (can be the lib or prj identContainer) based on the undo notification queue passed.
      /// Clears all changes done since the last call of this methode and puts it on the global undo stack, where the others IdentContainer contribute
      /// their changes to.
      /// </summary>
      /// <param name="notificationQueue"></param>
      void HandleNotification(IUndoNotificationManager notificationQueue);
   }
}
