/*
 * Synchronizes a source compare editor with a target compare editor, and offers Recheck to run the
 * check again for the same pair.
 */
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
{
    public interface ICompareEditorSynchronizer
    {
        void SynchronizeCompareEditors(IEditor sourceEditor, IEditor targetEditor);

        void Recheck(IEditor sourceEditor, IEditor targetEditor);
    }
}
