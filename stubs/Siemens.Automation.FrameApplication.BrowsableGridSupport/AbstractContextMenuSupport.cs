// Stand-in for the host framework: the context menus of a browsable grid; a grid derives its own.
namespace Siemens.Automation.FrameApplication.BrowsableGridSupport
{
    public abstract class AbstractContextMenuSupport
    {
    }
}
