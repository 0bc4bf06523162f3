using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.Notification;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Notification
{
   /// <summary>
   /// Interface for the UndoNotification Queue, which is responsible for collecting and grouping up the changes
   /// identified by the UndoNotificationManager
   /// </summary>
   internal interface IUndoNotificationManager
   {
      /// <summary>
      /// Notifies the handler with the grouped up changes responsible for the given identContainer in the queue
      /// </summary>
      /// <param name="handler">Object (IdentContainer) containing the method that needs to be called</param>
      void HandleNotification(IUndoNotificationHandler handler);

      /// <summary>
      /// Chekcs wether there are changes for the given IdentContainer
      /// </summary>
      /// <param name="identContainer">ObjectId of the identContainer</param>
      /// <returns>True if there are changes to undo, false if not</returns>
      bool HasChangesForIdentContainer(ObjectId identContainer);

      /// <summary>
      /// Contains all the changes sorted by the IdentContainer in whose storage CoreObject they occured.
      /// Format: <IdentContainer, ((XmlPartNr, <IdentId, IdentState>), <IdentId, LinkedChangedOldValue>, <IdentId, LinkedChangedOldValue> >
      /// </summary>
      IDictionary<ObjectId, Notification.UndoChangesForIdentContainer> UndoChanges { get; }
   }
}
