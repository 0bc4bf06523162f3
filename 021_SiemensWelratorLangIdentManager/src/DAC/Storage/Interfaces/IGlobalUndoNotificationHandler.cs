using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.Notification;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces
{
   /// <summary>
   /// Interface that needs to be implemented by classes wanting to subscribe to the global undo notification manager
   /// <seealso cref="Siemens.Simatic.Lang.IdentManager.DAC.Storage.Notification.IGlobalUndoNotificationManager"/>
   /// </summary>
   internal interface IGlobalUndoNotificationHandler
   {
      /// <summary>
      /// Identifier of the handler implementing this interface - should be unique
      /// </summary>
      Guid Id { get; }

      /// <summary>
      /// The Context of the handler implementing the interface
      /// </summary>
      ICoreContext Context { get; }

      /// <summary>
      /// Handler method that will be called by the global notification manager if an undo notification is issued.
      /// It transfers changes identified and grouped via their identContainer on which the undo-transaction was called. Changes for other identContainer
      /// shall not be included.
      /// </summary>
      /// <param name="undoData">Changes of all subscribed handlers that have occured since the last call of this handler.</param>
      void HandleNotification(IDictionary<ObjectId, Notification.UndoChangesForIdentContainer> undoData);
   }
}
