/*
 * Gets an untyped state object for each EditorSessionReason and applies one back for that reason.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    public interface IEditorSessionState
    {
        object GetState(EditorSessionReason reason);
        void ApplyState(object state, EditorSessionReason reason);
    }
}
