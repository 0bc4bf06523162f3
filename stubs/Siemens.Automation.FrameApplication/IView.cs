// Stands in for the host framework's view (an editor or tool window) that shows a domain logic's data.
namespace Siemens.Automation.FrameApplication
{
    public interface IView
    {
    }
}
