// Stands in for the host framework's Siemens.Automation.FrameApplication.IViewFrame.
namespace Siemens.Automation.FrameApplication
{
    public interface IViewFrame
    {
        string ViewId { get; }
        void Activate(bool setFocus);
        void UpdateToolbar();
        bool Visible { get; }
        Siemens.Automation.Basics.IWorkingContext WorkingContext { get; }
        void Close();
        event System.EventHandler Activated;
        event System.EventHandler VisibleChanged;
        event System.EventHandler Closed;
    }
}
