// Stands in for the host framework's Siemens.Automation.FrameApplication.ViewManager class AbstractViewDlc, as the PLC languages name it.
namespace Siemens.Automation.FrameApplication.ViewManager
{
    public class AbstractViewDlc<T>
    {
    }
}
