/*
 * Turns ident consistency notifications into editor events and answers consistency queries per
 * editor. It subscribes to the ident manager only while at least one handler is attached to
 * ConsistencyChanged. Each change is mapped back to an open editor through the registry and raised
 * for that editor; IsConsistent maps the other way, from an editor to its IECPL object.
 */
using System;
using System.Linq;
using Siemens.Welrator.Common.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Registry;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Controller
{
    /// <summary>
    /// Adapter for <see cref="IIdentConsistencyManager"/> used by <see cref="IEditorConsistencyManager.ConsistencyChanged"/> event.
    /// </summary>
    internal class EditorConsistencyAdapter : IEditorConsistencyManager
    {
        readonly IEditorRegistry m_EditorRegistry;
        readonly IIdentConsistencyManager m_IdentConsistencyManager;


        event EventHandler<EditorEventArgs> IEditorConsistencyManager.ConsistencyChanged
        {
            add
            {
                // The first handler added triggers the single upstream subscription, so no ident
                // manager subscription is held while nobody listens.
                if (ConsistencyChanged == null)
                    m_IdentConsistencyManager.ConsistencyChanged += IdentConsistencyManager_ConsistencyChanged;
                ConsistencyChanged += value;
            }
            remove
            {
                ConsistencyChanged -= value;
                // Once the last handler is gone the upstream subscription is dropped, so it can be
                // taken again by the next add.
                if (ConsistencyChanged == null)
                    m_IdentConsistencyManager.ConsistencyChanged -= IdentConsistencyManager_ConsistencyChanged;
            }
        }

        event EventHandler<EditorEventArgs> ConsistencyChanged;
        void OnConsistencyChangedInternal(EditorEventArgs e)
        {
            ConsistencyChanged?.Invoke(this, e);
        }


        void IdentConsistencyManager_ConsistencyChanged(object sender, IdentConsistencyChangedEventArgs e)
        {
            // This is a dirty workaround. Forwarding it correctly would take a lot more effort.

            if (TryFindEditor(e.IecplObject, out IEditor editor))
                OnConsistencyChangedInternal(new EditorEventArgs(editor));
        }

        /// <summary>
        /// Scans registered editors in order and takes the first whose core object maps to the same
        /// IECPL object, compared by reference; changes for objects with no open editor raise
        /// nothing.
        /// </summary>
        bool TryFindEditor(IIECPLObject iecplObject, out IEditor editor)
        {
            editor = m_EditorRegistry.GetRegisteredEditors().FirstOrDefault(
                a => IecplUtilities.GetIECPLObject(a.CoreObject) == iecplObject);
            return editor != null;
        }

        /// <summary>
        /// Arguments are not null-checked here, so a null fails only when first used.
        /// </summary>
        public EditorConsistencyAdapter(IEditorRegistry editorRegistry, IIdentConsistencyManager identConsistencyManager)
        {
            m_EditorRegistry = editorRegistry;
            m_IdentConsistencyManager = identConsistencyManager;
        }

        public bool IsConsistent(IEditor editor)
        {
            var iecplObject = IecplUtilities.GetIECPLObject(editor.CoreObject);
            return m_IdentConsistencyManager.IsConsistent(iecplObject);
        }
    }
}
