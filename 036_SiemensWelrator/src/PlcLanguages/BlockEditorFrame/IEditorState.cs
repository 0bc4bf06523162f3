/*
 * Exposes only whether the editor is currently closing.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    public interface IEditorState
    {
        bool IsClosing { get; }
    }
}
