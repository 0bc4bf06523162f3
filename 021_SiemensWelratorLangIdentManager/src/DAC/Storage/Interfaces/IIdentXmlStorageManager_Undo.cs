using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Notification;
using Siemens.Welrator.Lang.IdentManager.DOL.Context;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces
{
   /// <summary>
   /// Undo and redo steps for idents stored in XML parts.
   /// </summary>
   internal interface IIdentXmlStorageManager_Undo
   {
      /// <summary>
      /// Turns the grouped undo changes of one container into per-ident changes for the steps
      /// below.
      /// </summary>
      XmlPartIdentChanges GetDetailedUndoInfo_FromXmlPartChanges(UndoChangesForIdentContainer undoChanges);

      IIdentEventDispatcher TEMPORARY_DeleteIdentsUndoRedo(XmlPartIdentChanges changes); // returns: List of all update notifications for deleted idents, undone or redone

      /// <summary>
      /// Takes the dispatcher returned by one of the other steps so all notifications are collected
      /// in one place.
      /// </summary>
      void TEMPORARY_ChangedIdentsUndoRedo(XmlPartIdentChanges changes, IIdentEventDispatcher eventDispatcher);

      IIdentEventDispatcher TEMPORARY_CreatedIdentsUndoRedo(XmlPartIdentChanges changes); // returns: List of all update notifications for created idents, undone or redone

      /// <summary>
      /// Ends an undo or redo after the delete, change and create steps.
      /// </summary>
      void TEMPORARY_FinalizeUndoRedo();

      void TEMPORARY_UpdateIdentDataDueToFILCMetaReload();

      void UpdateStoredNamespaceOfContextObject();
   }
}
