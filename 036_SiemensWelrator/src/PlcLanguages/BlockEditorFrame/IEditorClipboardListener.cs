/*
 * Has the same copy and insert callbacks as IEditorClipboardHook, but each also receives the
 * ICoreObject block involved.
 */
using Siemens.Automation.ObjectFrame;
using System.Windows.Forms;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    public interface IEditorClipboardListener
    {
        void OnCopy(IDataObject dataObject, ICoreObject block);
        void OnInsert(IDataObject dataObject, ICoreObject block, ClipboardContentType usedContentType);
    }
}
