/*
 * Saves and restores each open view frame's session state as a project option, scoped to the
 * editor's core object through the context that IContextProvider supplies. Saving asks each view's
 * IEditorSessionState for its state and writes it under "LastSelection@" plus the view id, or
 * removes that option when the state is null. Restoring reads the same option back and hands it to
 * the view's session service. Both directions pass EditorSessionReason.Shutdown. A separate pass
 * asks each view's IUndoRedoStateStartupWorkaround to restore after startup, without touching
 * stored options.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame.UI;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.Lang.Code.Services.ProjectOptions;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Panes.Ladder.Services;
using Siemens.Welrator.PlcLanguages.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic.RestoreEditorState
{
    internal class EditorStateStore : IEditorStateStore
    {
        private const string c_EditorStateProjectOptionPrefix = "LastSelection";

        internal EditorStateStore(IProjectOptionService projectOptionService, IContextProvider contextProvider)
        {
            if (projectOptionService == null)
            {
                throw new ArgumentNullException(nameof(projectOptionService));
            }

            if (contextProvider == null)
            {
                throw new ArgumentNullException(nameof(contextProvider));
            }

            m_ProjectOptionService = projectOptionService;
            m_ContextProvider = contextProvider;
        }

        public void SaveEditorState(IEditor editor)
        {
            if (editor == null)
            {
                throw new ArgumentNullException(nameof(editor));
            }

            // Each frame is stored on its own; when the editor has no core object,
            // StoreEditorState skips every frame.
            var viewFrames = GetViewFrames(editor);
            foreach (var viewFrame in viewFrames)
            {
                var savedState = GetEditorStateOf(viewFrame);
                StoreEditorState(editor, viewFrame, savedState);
            }
        }

        public void RestoreEditorState(IEditor editor)
        {
            if (editor == null)
            {
                throw new ArgumentNullException(nameof(editor));
            }

            var viewFrames = GetViewFrames(editor);
            foreach (var viewFrame in viewFrames)
            {
                // A null result, such as from a missing context, leaves that frame untouched
                // because ApplyEditorState returns early.
                var savedState = GetStoredEditorStateFor(editor, viewFrame);
                ApplyEditorState(viewFrame, savedState);
            }
        }

        public void ApplyUndoRedoStateDelayed(IEditor editor)
        {
            if (editor == null)
            {
                throw new ArgumentNullException(nameof(editor));
            }

            var viewFrames = GetViewFrames(editor);
            foreach (var viewFrame in viewFrames)
            {
                // Views that do not offer this service are skipped by the null-conditional call.
                var undoRedoStateStartupWorkaround = GetViewFrameService<IUndoRedoStateStartupWorkaround>(viewFrame);
                undoRedoStateStartupWorkaround?.RestoreStateAfterStartup();
            }
        }

        private IEnumerable<IViewFrame> GetViewFrames(IEditor editor)
        {
            // The explicit cast throws InvalidCastException if the editor does not implement
            // IEditorViewFrameProvider; null entries and closed frames are filtered out below.
            var viewFrames = ((IEditorViewFrameProvider) editor).ViewFrames;
            if (viewFrames is null)
            {
                return Enumerable.Empty<IViewFrame>();
            }

            return viewFrames.ExcludeNull().Where(a => !a.IsClosed);
        }

        private readonly IProjectOptionService m_ProjectOptionService;
        private readonly IContextProvider m_ContextProvider;

        private object GetStoredEditorStateFor(IEditor editor, IViewFrame viewFrame)
        {
            var context = m_ContextProvider.ProvideFor(editor);
            if (context == null)
            {
                return null;
            }

            return m_ProjectOptionService.GetValue(GetLastSelectionOption(viewFrame), context);
        }

        private ProjectOption<object> GetLastSelectionOption(IViewFrame viewFrame)
        {
            // With a ViewId of 2 the option name is "LastSelection@2", so each view of an editor
            // has its own slot while the context separates editors.
            return new ProjectOption<object>(c_EditorStateProjectOptionPrefix + "@" + viewFrame.ViewId);
        }

        private static void ApplyEditorState(IViewFrame viewFrame, object state)
        {
            if (state is null)
            {
                return;
            }

            var sessionState = GetViewFrameService<IEditorSessionState>(viewFrame);
            sessionState?.ApplyState(state, EditorSessionReason.Shutdown);
        }

        private void StoreEditorState(IEditor editor, IViewFrame viewFrame, object state)
        {
            var context = m_ContextProvider.ProvideFor(editor);
            if (context == null)
            {
                return;
            }

            var option = GetLastSelectionOption(viewFrame);
            // Removing on null keeps an earlier saved state from being restored after the view
            // reported none.
            if (state is null)
            {
                m_ProjectOptionService.Remove(option, context);
            }
            else
            {
                m_ProjectOptionService.SetValue(option, context, state);
            }
        }

        private static object GetEditorStateOf(IViewFrame viewFrame)
        {
            var sessionState = GetViewFrameService<IEditorSessionState>(viewFrame);
            return sessionState?.GetState(EditorSessionReason.Shutdown);
        }

        private static TService GetViewFrameService<TService>(IViewFrame viewFrame) where TService : class
        {
            // Returns null when the frame, its view or the service is missing, which the callers
            // treat as nothing to save, apply or restore.
            return viewFrame?.View?.GetService<TService>();
        }
    }
}
