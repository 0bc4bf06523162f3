// Stands in for the host framework's Siemens.Automation.FrameApplication.ViewManager interface IEditorSelectionListener, as the PLC languages name it.
namespace Siemens.Automation.FrameApplication.ViewManager
{
    public interface IEditorSelectionListener
    {
        Siemens.Automation.CommonServices.ISelectionProvider SelectionProvider { get; }

        /// <summary>Raised when the selection inside an editor changed.</summary>
        event System.EventHandler<EditorLocalSelectionArgs> SelectionChanged;
    }
}
