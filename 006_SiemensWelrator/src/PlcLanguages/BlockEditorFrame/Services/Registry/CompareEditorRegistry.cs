/*
 * Pairs a source and a target editor for comparison: both are registered in a shared editor
 * registry, and the link is kept in two dictionaries, one per direction, so either side can find
 * its partner. Linking and unlinking take the same pair of editors. A lookup checks the source map
 * before the target map and throws when the editor is in neither.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Registry
{
    using System;
    using System.Collections.Generic;
    using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;

    internal sealed class CompareEditorRegistry : ICompareEditorRegistry
    {

        private readonly IEditorRegistry m_EditorRegistry;
        /// <summary>
        /// Holds each link keyed by its source, while m_TargetsToSources holds the same pairs keyed
        /// by their target; both maps are filled and emptied together.
        /// </summary>
        private readonly IDictionary<IEditor, IEditor> m_SourcesToTargets = new Dictionary<IEditor, IEditor>();
        private readonly IDictionary<IEditor, IEditor> m_TargetsToSources = new Dictionary<IEditor, IEditor>();

        public CompareEditorRegistry(IEditorRegistry editorRegistry)
        {
            if (editorRegistry == null)
            {
                throw new ArgumentNullException("editorRegistry");
            }

            this.m_EditorRegistry = editorRegistry;
        }

        void ICompareEditorRegistry.RegisterAndLinkCompareEditors(IEditor sourceEditor, IEditor targetEditor)
        {
            if (sourceEditor == null)
            {
                throw new ArgumentNullException("sourceEditor");
            }
            if (targetEditor == null)
            {
                throw new ArgumentNullException("targetEditor");
            }
            // Rejected before the registry is touched, so nothing has to be undone.
            if (sourceEditor == targetEditor)
            {
                throw new ArgumentException("Source and target editor must not be the same.");
            }

            // The editors are registered in the shared editor registry first, so an editor whose
            // object is already open throws before any link is stored. If the target fails, the
            // source is unregistered again.
            this.m_EditorRegistry.RegisterEditor(sourceEditor);
            try
            {
                this.m_EditorRegistry.RegisterEditor(targetEditor);
            }
            catch
            {
                this.m_EditorRegistry.UnregisterEditor(sourceEditor);
                // The original exception is rethrown after the rollback, so the caller sees why
                // the target failed and the source is no longer registered.
                throw;
            }

            // Links are stored only after both registrations have succeeded, and each pair goes
            // into both maps.
            this.m_SourcesToTargets.Add(sourceEditor, targetEditor);
            this.m_TargetsToSources.Add(targetEditor, sourceEditor);
        }

        void ICompareEditorRegistry.UnregisterAndUnlinkCompareEditors(IEditor sourceEditor, IEditor targetEditor)
        {
            if (sourceEditor == null)
            {
                throw new ArgumentNullException("sourceEditor");
            }
            if (targetEditor == null)
            {
                throw new ArgumentNullException("targetEditor");
            }
            if (sourceEditor == targetEditor)
            {
                throw new ArgumentException("Source and target editor must not be the same.");
            }
            
            // Unregistration comes first, so if the registry throws for the source, for example
            // because it does not hold it, no link has been removed yet.
            this.m_EditorRegistry.UnregisterEditor(sourceEditor);
            this.m_EditorRegistry.UnregisterEditor(targetEditor);

            // Dictionary.Remove returns false for a missing key instead of throwing, so these
            // lines do not fail for a pair that was never linked.
            this.m_SourcesToTargets.Remove(sourceEditor);
            this.m_TargetsToSources.Remove(targetEditor);
        }

        IEditor ICompareEditorRegistry.GetLinkedCompareEditor(IEditor editor)
        {
            if (editor == null)
            {
                throw new ArgumentNullException("editor");
            }
            
            IEditor compareEditor;

            // Example: after linking A to B, passing A finds B in the source map, and passing B
            // misses there and finds A in the target map.
            if (this.m_SourcesToTargets.TryGetValue(editor, out compareEditor))
            {
                return compareEditor;
            }
            if (this.m_TargetsToSources.TryGetValue(editor, out compareEditor))
            {
                return compareEditor;
            }
            throw new ArgumentException("The specified editor is not registered.", "editor");
        }
    }
}
