using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic.RestoreEditorState
{
    /// <summary>
    /// Provides the context under which the state of an editor is stored and restored (implemented by
    /// ContextProvider).
    /// </summary>
    public interface IContextProvider
    {
        object ProvideFor(IEditor editor);
    }
}
