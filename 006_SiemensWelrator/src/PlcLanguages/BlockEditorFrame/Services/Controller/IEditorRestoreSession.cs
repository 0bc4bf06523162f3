/*
 * Public session that accepts IEditor instances through Add and has a separate Restore call
 * without parameters.
 */
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Controller
{
    public interface IEditorRestoreSession
    {
        void Add(IEditor editor);
        void Restore();
    }
}
