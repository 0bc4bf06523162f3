using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Notification
{
   /// <summary>
   /// Interface for notifications on the global undo stack where all IdentContainer contribute their changes.
   /// </summary>
   internal interface IGlobalUndoNotificationManager
   {
      /// <summary>
      /// Subscribes an identContainer against the global undo stack
      /// </summary>
      /// <param name="localNotificationManager">local identContainer that registers with the global undo stack</param>
      void Subscribe(ILocalUndoNotificationManager localNotificationManager);

      /// <summary>
      /// Subscribes a handler that is not an ident container; its notifications come in through
      /// HandleNotification.
      /// </summary>
      void Subscribe(IGlobalUndoNotificationHandler globalUndoNotificationHandler);

      /// <summary>
      /// Unsubscribes a handler from the global undo stack
      /// </summary>
      /// <param name="localNotificationManager">local identContainer that unregisters from the global undo stack</param>
      void Unsubscribe(ILocalUndoNotificationManager localNotificationManager);

      /// <summary>
      /// Unsubscribes a handler from the global undo stack
      /// </summary>
      /// <param name="globalUndoNotificationHandler">Handler that unregisters from the global undo stack</param>
      void Unsubscribe(IGlobalUndoNotificationHandler globalUndoNotificationHandler);

      /// <summary>
      /// Indicates if there are handlers subscribed to this global notification manager.
      /// </summary>
      bool HasSubscriptions { get; }
   }
}
