/*
 * Records pairs of compare editors. Registering links a source editor and a target editor,
 * unregistering removes that link, and an editor can be used to look up the editor linked to it.
 */
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Registry
{
    public interface ICompareEditorRegistry
    {
        void RegisterAndLinkCompareEditors(IEditor sourceEditor, IEditor targetEditor);
        void UnregisterAndUnlinkCompareEditors(IEditor sourceEditor, IEditor targetEditor);
        IEditor GetLinkedCompareEditor(IEditor editor);
    }
}
