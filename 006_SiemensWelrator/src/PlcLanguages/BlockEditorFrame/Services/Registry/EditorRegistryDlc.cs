/*
 * Exposes an editor registry as a DLC. Attach creates a new, empty EditorRegistry, and every
 * interface member, including event subscription, forwards to it. Any member used before Attach
 * fails, because the inner field is still null until then.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Registry
{
    using System.Collections.Generic;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

    internal sealed class EditorRegistryDlc : DlcBase, IEditorRegistry
    {

        private IEditorRegistry m_EditorRegistry;

        protected override void Attach()
        {
            // Attaching again replaces the registry, and with it all registrations and event
            // subscriptions held by the old one.
            base.Attach();

            this.m_EditorRegistry = new EditorRegistry();
        }

        IEditor IEditorRegistry.GetRegisteredEditor(ICoreObject coreObject)
        {
            return this.m_EditorRegistry.GetRegisteredEditor(coreObject);
        }

        IEnumerable<IEditor> IEditorRegistry.GetRegisteredEditors()
        {
            return this.m_EditorRegistry.GetRegisteredEditors();
        }

        event System.EventHandler<EditorEventArgs> IEditorRegistry.EditorRegistered
        {
            add
            {
                // Handlers are added to the inner registry, so the sender they receive is that
                // EditorRegistry, not this DLC.
                this.m_EditorRegistry.EditorRegistered += value;
            }
            remove
            {
                this.m_EditorRegistry.EditorRegistered -= value;
            }
        }

        event System.EventHandler<EditorEventArgs> IEditorRegistry.EditorUnregistered
        {
            add
            {
                this.m_EditorRegistry.EditorUnregistered += value;
            }
            remove
            {
                this.m_EditorRegistry.EditorUnregistered -= value;
            }
        }

        void IEditorRegistry.RegisterEditor(IEditor editor)
        {
            this.m_EditorRegistry.RegisterEditor(editor);
        }

        void IEditorRegistry.UnregisterEditor(IEditor editor)
        {
            this.m_EditorRegistry.UnregisterEditor(editor);
        }
    }
}
