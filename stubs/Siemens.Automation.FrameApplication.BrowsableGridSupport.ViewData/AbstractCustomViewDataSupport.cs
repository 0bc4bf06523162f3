// Stand-in for the host framework: custom view data of a browsable grid; a grid derives its own.
namespace Siemens.Automation.FrameApplication.BrowsableGridSupport.ViewData
{
    public abstract class AbstractCustomViewDataSupport
    {
    }
}
