// Stand-in for the host framework: Siemens.Automation.FrameApplication interface IEditorStateService, the built-in
// service of an editor frame that shows the editor's state in its captions; it can bind the caption of another view
// frame (e.g. the online side of a compare) to the hierarchy caption of its own frame.
namespace Siemens.Automation.FrameApplication
{
    public interface IEditorStateService
    {
        void BindHierarchyFrameCaption(IViewFrame viewFrame);
    }
}
