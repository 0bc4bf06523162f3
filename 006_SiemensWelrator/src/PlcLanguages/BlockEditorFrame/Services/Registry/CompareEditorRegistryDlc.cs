/*
 * Exposes compare-editor linking as a DLC. Attach fetches the editor registry DLC through the
 * working context's DLC manager and builds a CompareEditorRegistry over it, and the three
 * interface methods forward to that instance. Attach must run before any of them, because the
 * field stays null until then.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Registry
{
    using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
    using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities;
    using Siemens.Welrator.PlcLanguages.Utilities;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

    internal sealed class CompareEditorRegistryDlc : DlcBase, ICompareEditorRegistry
    {

        private ICompareEditorRegistry m_CompareEditorRegistry;

        protected override void Attach()
        {
            base.Attach();

            // Compare editors are registered in the registry returned here, so they appear
            // wherever that registry is queried.
            var editorRegistry = this.WorkingContext.DlcManager.LoadByDlcId<IEditorRegistry>(BlockEditorFrameDlcIds.EditorRegistry);

            this.m_CompareEditorRegistry = new CompareEditorRegistry(editorRegistry);
        }

        void ICompareEditorRegistry.RegisterAndLinkCompareEditors(IEditor sourceEditor, IEditor targetEditor)
        {
            this.m_CompareEditorRegistry.RegisterAndLinkCompareEditors(sourceEditor, targetEditor);
        }

        void ICompareEditorRegistry.UnregisterAndUnlinkCompareEditors(IEditor sourceEditor, IEditor targetEditor)
        {
            this.m_CompareEditorRegistry.UnregisterAndUnlinkCompareEditors(sourceEditor, targetEditor);
        }

        IEditor ICompareEditorRegistry.GetLinkedCompareEditor(IEditor editor)
        {
            return this.m_CompareEditorRegistry.GetLinkedCompareEditor(editor);
        }
    }
}
