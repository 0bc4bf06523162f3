/*
 * Runs an undo for one IDENT container on behalf of its ident manager. OnUndo creates a fresh
 * UndoNotificationHandlerImpl on each call, initializes its services and collects detailed data
 * from the undo info. It then runs the restore steps while facade checks and event sending are
 * suspended, and only afterwards clears dirty buffers and fires the notifications. HasValidContext
 * and IdentContainerId let a caller decide whether this handler is invoked and for which
 * container.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Common;
using Siemens.Welrator.Lang.Hardware.Data;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.Notification;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Implementation;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Utils;
using Siemens.Welrator.Lang.Model.Declarations;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Model.TypeRelatedAccesses.Internal;
using Siemens.Welrator.Lang.Model.TypeRelatedAccesses;
using Siemens.Welrator.Lang.CrossReference.Internal.Services.FIL.XRef;
using Siemens.Welrator.Lang.IdentManager.DAC.Providers.LinkInformation;
using Siemens.Welrator.Lang.Model.Proxies;
using Siemens.Welrator.PlcLanguages.Internal.Schemas.ChecksumModel;
using Siemens.Automation.ObjectFrame.Transaction.DO;
using Siemens.Automation.ObjectFrame.Transaction.DO.Internal;
using Siemens.Automation.ObjectFrame.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOL.Utils;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.IdentManager.DAC.Utilities;
using Siemens.Welrator.Lang.Model.Idents.External;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Notification.Undo {
    internal class IdentNotificationHandler_ForUndo : IUndoNotificationHandler {
        private readonly Siemens.Welrator.Lang.IdentManager.DOL.Workflow.IdentManager m_IdentManager;

        internal IdentNotificationHandler_ForUndo(Siemens.Welrator.Lang.IdentManager.DOL.Workflow.IdentManager identManager) {
            if (identManager == null) { throw new ArgumentNullException("identManager"); }
            m_IdentManager = identManager;
        }

        public void OnUndo(UndoChangesForIdentContainer undoInfo) {
            OnUndoLogImTraceInfo(undoInfo);
            var undoNotificationHandler = UndoNotificationHandlerImpl.CreateInstance(m_IdentManager);
            undoNotificationHandler.InitServices();
            undoNotificationHandler.CollectDetailedUndoData(undoInfo);
            // Both suspensions end when their using blocks end, so the steps below run without
            // facade checks and without sending events; ClearDirtyBuffers and
            // FireUndoNotifications run only after both blocks are left.
            using (m_IdentManager.TemporarySuspendChecksOnFacade()) {
                using (m_IdentManager.TemporarySuspendSendingEvents()) {
                    undoNotificationHandler.OnUndo_HandleDeletedIdents();
                    undoNotificationHandler.OnUndo_RemoveChangedIdents_FromSymbolicDictionary();
                    undoNotificationHandler.OnUndo_HandleCreatedIdents();
                    undoNotificationHandler.OnUndo_UpdateIdentDataDueToFilcMetaChanges(undoInfo.FilcMetaChanged);
                    undoNotificationHandler.OnUndo_HandleChangedIdents();
                    undoNotificationHandler.OnUndo_HandleNamespaceChange();
                    // The two reference updates run after deleted, created and changed idents and
                    // the namespace have been handled, so they see the resulting ident set; the
                    // cross-reference update runs last.
                    undoNotificationHandler.OnUndo_UpdateInternalReferences_ForChangedIdents();
                    undoNotificationHandler.OnUndo_UpdateInternalReferences_ForCreatedIdents();
                    undoNotificationHandler.OnUndo_UpdateCrossRef();
                }
            }
            undoNotificationHandler.ClearDirtyBuffers();
            undoNotificationHandler.FireUndoNotifications();
        }

        /// <summary>
        /// Returns false when the manager is missing, has no context, is not initialized or is
        /// already disposed; only otherwise is Context.IsValid() called, and its result is returned
        /// unchanged.
        /// </summary>
        public bool HasValidContext() {
            bool contextHasBeenAlreadyDeleted = false;
            if (m_IdentManager != null && m_IdentManager.Context != null && m_IdentManager.IsInitialized && !m_IdentManager.IsDisposed) {
                contextHasBeenAlreadyDeleted = m_IdentManager.Context.IsValid();
            }
            return contextHasBeenAlreadyDeleted;
        }

        /// <summary>
        /// Serves as the key under which UndoNotificationManager.HandleNotification looks up this
        /// container's collected changes; the context is dereferenced directly, so it must exist
        /// when this is read.
        /// </summary>
        public ObjectId IdentContainerId {
            get { return m_IdentManager.Context.IdentManagerRoot.Id; }
        }

        private void OnUndoLogImTraceInfo(UndoChangesForIdentContainer undoInfo) {
        }

    }
}
