/*
 * Restores an editor's saved view state when it opens, unless the opening command carries
 * navigation arguments. TryRestoreEditorState does nothing for a null editor or null arguments,
 * for navigation keys, or when the editor has no IEditorStateStore service. During undo it applies
 * the undo/redo state delayed; otherwise it restores the state directly.
 */
using Siemens.Welrator.PlcLanguages.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic.RestoreEditorState
{
    public class RestoreEditorState : IRestoreEditorState
    {
        private readonly IUndoState m_UndoStateService;

        /// <summary>
        /// Throws ArgumentNullException when no undo-state service is given.
        /// </summary>
        public RestoreEditorState(IUndoState undoStateService)
        {
            if (undoStateService == null)
            {
                throw new ArgumentNullException(nameof(undoStateService));
            }

            m_UndoStateService = undoStateService;
        }

        public void TryRestoreEditorState(IEditor editor, Automation.Basics.NameObjectCollection commandArguments)
        {
            if (editor == null || commandArguments == null)
            {
                return;
            }

            // A navigation target takes precedence, so the saved state is not restored over it.
            if (HasGotoInformation(commandArguments))
            {
                return;
            }

            IEditorStateStore editorStateService = editor.LanguageServiceContainer?.GetLanguageService<IEditorStateStore>();
            if (editorStateService == null)
            {
                return;
            }

            if (m_UndoStateService.DuringUndo)
            {
                editorStateService.ApplyUndoRedoStateDelayed(editor);
            }
            else
            {
                editorStateService.RestoreEditorState(editor);
            }
        }

        private bool HasGotoInformation(Automation.Basics.NameObjectCollection commandArguments)
        {
            List<string> gotoCommandArgumentKeys = new List<string>
                {
                    "MatchedDocumentBrowsablePath",
                    "MatchedDocumentFieldName",
                    "StringSelectionStart",
                    "StringSelectionLength",
                    "NetId",
                    "UId",
                    "ToInterface",
                    "NavigationPath"
                };

            // One matching key is enough, and matching ignores case, so "netid" counts. An
            // argument collection with no keys gives false.
            return commandArguments.AllKeys.Any(key => gotoCommandArgumentKeys.Contains(key, StringComparer.OrdinalIgnoreCase));
        }
    }
}
