// Stands in for the host framework's Siemens.Automation.FrameApplication interface IActiveEditorService, as the PLC languages name it:
// the editor, the docked editor and the view that are active, and the event when the active view changes.
namespace Siemens.Automation.FrameApplication
{
    public interface IActiveEditorService
    {
        IEditorFrame ActiveEditor { get; }

        IEditorFrame DockedEditor { get; }

        IView ActiveView { get; }

        /// <summary>The page frame of the active editor.</summary>
        IEditorPageFrame ActiveEditorPage { get; }

        event ActiveViewChangedEventHandler ActiveViewChanged;
    }
}
