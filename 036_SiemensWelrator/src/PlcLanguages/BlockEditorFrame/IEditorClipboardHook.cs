/*
 * Hooks copy and insert, receiving the Windows Forms data object and, on insert, its
 * ClipboardContentType.
 */
using System.Windows.Forms;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    public interface IEditorClipboardHook
    {
        void OnCopy(IDataObject dataObject);
        void OnInsert(IDataObject dataObject, ClipboardContentType contentType);
    }
}
