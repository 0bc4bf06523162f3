// Stands in for the host framework's Siemens.Automation.FrameApplication.IEditorFrame.
namespace Siemens.Automation.FrameApplication
{
    public interface IEditorFrame
    {
    }
}
