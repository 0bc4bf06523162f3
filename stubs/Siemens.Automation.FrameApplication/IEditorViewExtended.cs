// Stand-in for the host framework: Siemens.Automation.FrameApplication interface IEditorViewExtended, what an editor's
// view tells the frame beyond IView (whether another editor may take its place).
namespace Siemens.Automation.FrameApplication
{
    public interface IEditorViewExtended
    {
        bool CanReplaceEditor { get; }
    }
}
