// Stands in for the host framework's Siemens.Automation.FrameApplication interface IEditorPageFrame, as the PLC languages
// name it: the page of an editor, which holds the editor's view frames and provides the page's services (task cards).
namespace Siemens.Automation.FrameApplication
{
    public interface IEditorPageFrame : IHierarchyFrame
    {
        /// <summary>The editor frame that holds the page.</summary>
        new IEditorFrame ParentFrame { get; }
    }
}
