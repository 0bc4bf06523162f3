// Stand-in for the host framework: a context menu a grid shows.
namespace Siemens.Automation.FrameApplication.BrowsableGridSupport
{
    public interface IContextMenu
    {
    }
}
