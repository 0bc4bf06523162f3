// Stands in for the host framework's Siemens.Automation.FrameApplication.IEditorFrame.
namespace Siemens.Automation.FrameApplication
{
    public interface IEditorFrame
    {
        IViewFrame ActiveViewFrame { get; }
        System.Windows.Forms.Control FrameControl { get; }
        bool Visible { get; }
        System.Collections.Generic.IEnumerable<T> GetChildFramesRecursive<T>();
    }
}
