// Stands in for the host framework's Siemens.Automation.FrameApplication.IViewFrame.
namespace Siemens.Automation.FrameApplication
{
    public interface IViewFrame
    {
        string ViewId { get; }
        void Activate(bool setFocus);
        void UpdateToolbar();
    }
}
