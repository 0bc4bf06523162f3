using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Utilities;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.PlcLanguages.Compiler;
using Siemens.Welrator.PlcLanguages.Model.Interface;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.DlcExtensions;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Registry;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities;
using Siemens.Automation.CommonServices.Undo;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;

using ICultureManager = Siemens.Automation.ObjectFrame.ICultureManagerReadEvents;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Controller
{
   /// <summary>
   /// Base for triggers that close or reopen editors. Subscriptions exist only while a controller
   /// is set, and sessions stored here are restored at most once per key.
   /// </summary>
   internal abstract class EditorEventBase : IEditorEvent
   {
      private IEditorController m_Controller;
      private IDictionary<object, IEditorRestoreSession> m_Sessions;

      #region IEditorEvent implementation

      public void SetController(IEditorController controller)
      {
         // Unsubscribing first means setting the same or another controller never leaves a handler
         // attached twice.
         if (m_Controller != null)
         {
            UnregisterEvents();
         }
         
         m_Controller = controller;
         
         // Passing null detaches the event from its sources without subscribing again.
         if (m_Controller != null)
         {
            RegisterEvents();
         }
      }

      protected abstract void RegisterEvents();
      protected abstract void UnregisterEvents();

      #endregion

      #region helper methods

      protected IEditor[] GetEditorsToClose(Func<IEditor, bool> predicate)
      {
         // Helpers throw InvalidOperationException until a controller is set.
         CheckController();

         return m_Controller.GetOpenedEditors().Where(predicate).ToArray();
      }

      protected void AnnounceEditors(IEnumerable<IEditor> editors, string messageId, string captionId, DisplayStrategy displayStrategy = DisplayStrategy.Tile)
      {
         AnnounceEditors(editors, new FeedbackId(BlockEditorFrameFeedback.ServiceId, messageId), captionId, displayStrategy);
      }

      protected void AnnounceEditors(IEnumerable<IEditor> editors, FeedbackId feedbackId, string captionId, DisplayStrategy displayStrategy = DisplayStrategy.Tile)
      {
         CheckController();
         
         MultiLanguageString caption = GetFeedbackMessageTitle(captionId, typeof(Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources.FeedbackResources));
         
         m_Controller.AnnounceEditors(editors, feedbackId, caption, displayStrategy);
      }

      protected IEditorRestoreSession CloseEditors(IEnumerable<IEditor> editors)
      {
         CheckController();
         
         return m_Controller.CloseEditors(editors);
      }

      protected void StoreSession(object key, IEditorRestoreSession session)
      {
         // The dictionary is created on first store; a later store under the same key replaces the
         // previous session.
         IDictionary<object, IEditorRestoreSession> sessions = LazyValue.Get(ref m_Sessions, () => new PEDictionary<object, IEditorRestoreSession>());
         
         sessions[key] = session;
      }

      protected void LoadAndRestoreSession(object key)
      {
         // Nothing was ever stored, so there is nothing to restore.
         if (m_Sessions == null)
         {
            return;
         }

         if (m_Sessions.TryGetValue(key, out IEditorRestoreSession session))
         {
            // Removing the entry before restoring keeps the session from being restored twice by a
            // repeated event.
            m_Sessions.Remove(key);
            RestoreSession(session);
         }
      }

      /// <summary>
      /// Unlike the other helpers, this does not check for a controller, so a missing one gives a
      /// NullReferenceException.
      /// </summary>
      protected void RestoreSession(IEditorRestoreSession session)
      {
         m_Controller.RestoreEditors(session);
      }

      #endregion

      #region privates

      private void CheckController()
      {
         if (m_Controller == null)
         {
            throw new InvalidOperationException("No controller has been set.");
         }
      }

      private MultiLanguageString GetFeedbackMessageTitle(string messageId, Type resourceType)
      {
         // Null or empty caption ids give an empty caption instead of a resource lookup.
         if (string.IsNullOrEmpty(messageId))
         {
            return new MultiLanguageString(string.Empty);
         }

         return new MultiLanguageString(messageId, resourceType);
      }

      #endregion
   }

   /// <summary>
   /// Also follows every editor registered after subscription, and stops following editors as they
   /// unregister.
   /// </summary>
   internal abstract class BlockEditorEventBase : EditorEventBase
   {
      readonly IEditorRegistry m_EditorRegistry;

      protected BlockEditorEventBase(IEditorRegistry editorRegistry)
      {
         if (editorRegistry == null)
         {
            throw new ArgumentNullException(nameof(editorRegistry));
         }

         m_EditorRegistry = editorRegistry;
      }

      protected sealed override void RegisterEvents()
      {
         m_EditorRegistry.EditorRegistered += EditorRegistry_EditorRegistered;
         m_EditorRegistry.EditorUnregistered += EditorRegistry_EditorUnregistered;

         // Editors that are already open are hooked up too, not only ones registered later.
         foreach (IEditor editor in m_EditorRegistry.GetRegisteredEditors())
         {
            RegisterEditorEvents(editor);
         }
      }

      protected sealed override void UnregisterEvents()
      {
         // Detaches editor handlers before leaving the registry, so no editor keeps a handler.
         foreach (IEditor editor in m_EditorRegistry.GetRegisteredEditors())
         {
            UnregisterEditorEvents(editor);
         }

         m_EditorRegistry.EditorRegistered -= EditorRegistry_EditorRegistered;
         m_EditorRegistry.EditorUnregistered -= EditorRegistry_EditorUnregistered;
      }

      private void EditorRegistry_EditorRegistered(object sender, EditorEventArgs e)
      {
         RegisterEditorEvents(e.Editor);
      }

      private void EditorRegistry_EditorUnregistered(object sender, EditorEventArgs e)
      {
         UnregisterEditorEvents(e.Editor);
      }

      protected abstract void RegisterEditorEvents(IEditor editor);
      protected abstract void UnregisterEditorEvents(IEditor editor);
   }

   /// <summary>
   /// Closes editors of deleted blocks.
   /// </summary>
   internal class CloseEditorWhenBlockIsDeleted : BlockEditorEventBase
   {
      public CloseEditorWhenBlockIsDeleted(IEditorRegistry editorRegistry)
         : base(editorRegistry)
      {
      }

      protected override void RegisterEditorEvents(IEditor editor)
      {
         editor.BlockDeleted += Editor_BlockDeleted;
      }

      protected override void UnregisterEditorEvents(IEditor editor)
      {
         editor.BlockDeleted -= Editor_BlockDeleted;
      }

      private void Editor_BlockDeleted(object sender, EditorEventArgs e)
      {
         IEditor editor = (IEditor)sender;
         
         // Handlers are detached right away, so a second deletion notice for the same editor does
         // nothing.
         UnregisterEditorEvents(editor);
         
         if (editor.IsClosed)
         {
            return;
         }

         // Only online and lifelist editors are announced before closing; offline editors close
         // without notice.
         if (editor.CoreObjectOrigin == CoreObjectOrigin.OnlineProject || editor.CoreObjectOrigin == CoreObjectOrigin.Lifelist)
         {
            AnnounceEditors
            (
               new IEditor[] { editor },
               BlockEditorFrameFeedback.MessageIdCloseEditorAfterBlockChange,
               "Msg_CloseEditorsAfterBlockChanged_Tile",
               DisplayStrategy.Tile
            );
         }

         CloseEditors(new[] { editor });
      }
   }
   
   internal class CloseOnlineEditorsWhenGoingOffline : EditorEventBase
   {
      private readonly ISplOnlineService m_SplOnlineService;

      public CloseOnlineEditorsWhenGoingOffline(ISplOnlineService splOnlineService)
      {
         if (splOnlineService == null)
         {
            throw new ArgumentNullException(nameof(splOnlineService));
         }

         m_SplOnlineService = splOnlineService;
      }

      protected override void RegisterEvents()
      {
         m_SplOnlineService.OnlineStateChanged += OnlineService_OnlineStateChanged;
      }

      protected override void UnregisterEvents()
      {
         m_SplOnlineService.OnlineStateChanged -= OnlineService_OnlineStateChanged;
      }

      private void OnlineService_OnlineStateChanged(object sender, OnlineStateChangedEventArgs e)
      {
         if (e.StateTransition == OnlineStateTransition.OnlineToOffline)
         {
            // Only online editors whose target equals the target that went offline are closed;
            // their sessions are dropped and never reopened.
            IEditor[] editorsToClose = GetEditorsToClose(IsOnlineTargetRelatedEditor(e));
            
            if (editorsToClose.Length == 0)
            {
               return;
            }

            CloseEditors(editorsToClose);
         }
      }

      private Func<IEditor, bool> IsOnlineTargetRelatedEditor(OnlineStateChangedEventArgs e)
      {
         return editor => editor.CoreObjectOrigin == CoreObjectOrigin.OnlineProject && editor.CoreObject.GetTarget().Equals(e.OnlineTarget);
      }
   }

   // The five ReopenEditorWhen* classes below repeat those built from their own files beside this one
   // (ReopenEditorWhenBlockIsUploaded.cs and the others), which take what EditorControllerDlc hands in
   // (INotification.NotifyUpload, IMDDServiceFactoryInternal, ISourceImportNotification.Notify).
#if REOPEN_EVENTS_OF_EDITOREVENTS
   /// <summary>
   /// Closes offline editors when the block is uploaded from offline projects.
   /// </summary>
   internal class ReopenEditorWhenBlockIsUploaded : EditorEventBase
   {
      readonly INotification notification;

      public ReopenEditorWhenBlockIsUploaded(INotification notification)
      {
         this.notification = notification;
      }
      
      protected override void RegisterEvents()
      {
         this.notification.Disconnected += EditingNotification_Disconnected;
      }

      protected override void UnregisterEvents()
      {
         this.notification.Disconnected -= EditingNotification_Disconnected;
      }

      void EditingNotification_Disconnected(object sender, DisconnectedEventArgs e)
      {
         // if the connection mode is configuration, we may overwrite the offline blocks and therefore we have to close their editors
         if (e.NotificationState != NotificationState.ConnectionMode_Configuration)
            return;
         
         // Emergency connections leave the editors untouched.
         if (!e.IsEmergencyConnection)
         {
            string[] changedPaths = e.ChangedOrDeletedOfflinePaths;
            if (changedPaths.Length > 0)
            {
               IAbstractOfflineSoftwareStation station = e.Target.GetOfflinePeer() as IAbstractOfflineSoftwareStation;
               if (station == null)
                  return;

               // The project serves as the root for resolving the absolute changed paths.
               IAbstractCoreObject rootObject = station.Project; // the project is root !

               var storage = new PEDictionary<object, IEditorRestoreSession>();

               foreach (string changedPath in changedPaths)
               {
                  IAbstractCoreObject target = rootObject.ResolveAbsolutePath(changedPath);
                  
                  // Sub-objects and unresolved paths are skipped; only whole objects count as changed blocks.
                  if (target != null && !target.Origin.IsSubObject())
                  {
                     // Find open editors of the current block.
                     IEditor[] editors = GetEditorsToClose(IsUplodedBlockRelatedOfflineEditor(target));

                     if (editors.Length == 0)
                     {
                        continue;
                     }

                     AnnounceEditors(editors, BlockEditorFrameFeedback.MessageIdBlockWasUpdated, "Msg_ReopenEditors_BlockWasUpdated_Tile", DisplayStrategy.Tile);
                     IEditorRestoreSession session = CloseEditors(editors);

                     // The same session is stored once per non-folder object key, so the first
                     // restore removes only its own key; other keys stay and can restore the same
                     // session again.
                     foreach (IEditorRestoreKey key in session.Keys)
                     {
                        if (!(key.CoreObject is IFolder))
                        {
                           storage[key.CoreObject] = session;
                        }
                     }
                  }
               }

               // Sessions are stored only after all paths are processed. This is safe because a
               // repeated object key simply keeps the most recently closed session.
               foreach (var item in storage)
               {
                  StoreSession(item.Key, item.Value);
               }
            }
         }
      }
      
      private Func<IEditor, bool> IsUplodedBlockRelatedOfflineEditor(IAbstractCoreObject target)
      {
         // Matches offline editors of the exact object, or, when the target is a station, online
         // editors whose target's offline peer is that station.
         return editor => editor.CoreObjectOrigin == CoreObjectOrigin.OfflineProject && target.Equals(editor.CoreObject) ||
                          target is IOfflineSoftwareStation &&
                          IsOfflineStationRelatedEditor((IOfflineSoftwareStation)target, editor);
      }

      /// <summary>
      /// Is given block of the station offline?
      /// </summary>
      private static bool IsOfflineStationRelatedEditor(IOfflineSoftwareStation target, IEditor editor)
      {
         return editor.CoreObjectOrigin == CoreObjectOrigin.OnlineProject
                && editor.CoreObject.GetProject().Id == target.Project.Id // the offline and the online project have the same Ids
                && editor.CoreObject.GetTarget() != null
                && editor.CoreObject.GetTarget().GetOfflinePeer().Equals(target);
      }
   }
   
   internal class ReopenEditorWhenCompileTimestampUndone : EditorEventBase
   {
      private readonly IUndoManager m_UndoManager;

      public ReopenEditorWhenCompileTimestampUndone(IUndoManager undoManager)
      {
         if (undoManager == null)
         {
            throw new ArgumentNullException(nameof(undoManager));
         }

         m_UndoManager = undoManager;
      }
      
      protected override void RegisterEvents()
      {
         m_UndoManager.TransactionUndone += UndoManager_TransactionUndone;
      }
      
      protected override void UnregisterEvents()
      {
         m_UndoManager.TransactionUndone -= UndoManager_TransactionUndone;
      }

      private void UndoManager_TransactionUndone(object sender, TransactionPerformedEventArgsBase e)
      {
         // Restores only sessions stored under the undone object; these are keyed by the objects
         // that ReopenEditorWhenBlockIsUploaded closed.
         LoadAndRestoreSession(e.Object);
      }
   }
   
   internal class ReopenEditorWhenEditingCultureChanged : EditorEventBase
   {
      private readonly ICultureManager m_CultureManager;

      public ReopenEditorWhenEditingCultureChanged(ICultureManager cultureManager)
      {
         if (cultureManager == null)
         {
            throw new ArgumentNullException(nameof(cultureManager));
         }

         m_CultureManager = cultureManager;
      }
      
      protected override void RegisterEvents()
      {
         m_CultureManager.CultureInformationChanged += CultureManager_CultureInformationChanged;
      }
      
      protected override void UnregisterEvents()
      {
         m_CultureManager.CultureInformationChanged -= CultureManager_CultureInformationChanged;
      }

      private void CultureManager_CultureInformationChanged(object sender, EventArgs e)
      {
         // The key is the culture manager itself, so only sessions stored under that instance are
         // restored.
         LoadAndRestoreSession(m_CultureManager);
      }
   }

   internal class ReopenEditorWhenLibraryChanged : EditorEventBase
   {
      private readonly ILibraryChange m_LibraryChange;
      
      public ReopenEditorWhenLibraryChanged(ILibraryChange libraryChange)
      {
         if (libraryChange == null)
         {
            throw new ArgumentNullException(nameof(libraryChange));
         }

         m_LibraryChange = libraryChange;
      }

      protected override void RegisterEvents()
      {
         m_LibraryChange.LibraryChanged += LibraryChange_LibraryChanged;
      }
      
      protected override void UnregisterEvents()
      {
         m_LibraryChange.LibraryChanged -= LibraryChange_LibraryChanged;
      }
      
      void LibraryChange_LibraryChanged(object sender, EventArgs e)
      {
         // The key is the change source, so only sessions stored under that instance are restored.
         LoadAndRestoreSession(m_LibraryChange);
      }
   }
   
   internal class ReopenEditorWhenSourcesAreImported : EditorEventBase
   {
      private readonly ISourceImportNotification m_SourceImportNotification;

      public ReopenEditorWhenSourcesAreImported(ISourceImportNotification sourceImportNotification)
      {
         m_SourceImportNotification = sourceImportNotification;
      }

      protected override void RegisterEvents()
      {
         m_SourceImportNotification.AfterCompile += SourceImportNotification_AfterCompile;
      }
      
      protected override void UnregisterEvents()
      {
         m_SourceImportNotification.AfterCompile -= SourceImportNotification_AfterCompile;
      }
      
      void SourceImportNotification_AfterCompile(object sender, AfterCompileEventArgs e)
      {
         // Reopens after the import compile finishes, using sessions stored under the notification
         // object.
         LoadAndRestoreSession(m_SourceImportNotification);
      }
   }
#endif

   /// <summary>
   /// Closes editors of blocks which cannot be synchronized to the external change.
   /// </summary>
   internal class CloseInconsistentEditorWhenBlockIsChangedExternally : EditorEventBase
   {
      private readonly IEditorRegistry m_EditorRegistry;
      private readonly IUndoState m_UndoState;
      private readonly IEditorConsistencyManager m_ConsistencyManager;
      /// <summary>
      /// Holds editors seen as inconsistent, so a return to consistency can be told apart from one
      /// that was always consistent.
      /// </summary>
      private readonly HashSet<IEditor> m_InconsistentEditors = new HashSet<IEditor>();

      public CloseInconsistentEditorWhenBlockIsChangedExternally(IEditorRegistry editorRegistry, IUndoState undoState, IEditorConsistencyManager consistencyManager)
      {
         if (editorRegistry == null)
         {
            throw new ArgumentNullException(nameof(editorRegistry));
         }
         if (undoState == null)
         {
            throw new ArgumentNullException(nameof(undoState));
         }
         if (consistencyManager == null)
         {
            throw new ArgumentNullException(nameof(consistencyManager));
         }

         m_EditorRegistry = editorRegistry;
         m_UndoState = undoState;
         m_ConsistencyManager = consistencyManager;
      }
      
      protected override void RegisterEvents()
      {
         m_EditorRegistry.EditorUnregistered += EditorRegistry_EditorUnregistered;
         m_ConsistencyManager.ConsistencyChanged += ConsistencyManagerConsistencyChanged;
      }
      
      protected override void UnregisterEvents()
      {
         m_ConsistencyManager.ConsistencyChanged -= ConsistencyManagerConsistencyChanged;
         m_EditorRegistry.EditorUnregistered -= EditorRegistry_EditorUnregistered;
      }

      private void EditorRegistry_EditorUnregistered(object sender, EditorEventArgs e)
      {
         // Drops unregistered editors so the set does not keep closed editors alive.
         m_InconsistentEditors.Remove(e.Editor);
      }

      private void ConsistencyManagerConsistencyChanged(object sender, EditorEventArgs e)
      {
         HandleEditorConsistencyChanged(e.Editor);
      }

      private void HandleEditorConsistencyChanged(IEditor editor)
      {
         if (editor.IsClosed)
         {
            return;
         }
         
         bool isConsistent = m_ConsistencyManager.IsConsistent(editor);

         if (isConsistent)
         {
            // Closes only on a move from inconsistent to consistent that happens outside both
            // language adaption and undo.
            if (!IsAdapting(editor) && m_InconsistentEditors.Contains(editor) && !m_UndoState.DuringUndo)
            {
               // If we reopen the editor through the undo stack, dirty handling could create a unwanted new stack element. 
               IEditor[] editorsToClose = { editor };
               
               AnnounceEditors(editorsToClose, new FeedbackId("FeedbackBlocklogic", "BEF_CLOSE_INCONSISTENT_EDITOR_AFTER_EXTERNAL_CHANGE"), null, DisplayStrategy.Dialog);
               CloseEditors(editorsToClose);
            }

            // Cleared in every consistent case, including a skipped close, so a later change does
            // not close the editor late.
            m_InconsistentEditors.Remove(editor);
         }
         else
         {
            m_InconsistentEditors.Add(editor);
         }
      }

      private bool IsAdapting(IEditor editor)
      {
         // Editors without an adaption service count as not adapting.
         IEditorAdaptionSession editorAdaptionSession = editor.GetLanguageService<IEditorAdaptionSession>();
         if (editorAdaptionSession == null)
         {
            return false;
         }
         return editorAdaptionSession.DuringAdaption;
      }
   }
}
