// Stand-in for the host framework: provides the browsables a grid shows, from a generic browser.
namespace Siemens.Automation.FrameApplication.BrowsableGridSupport
{
    public class StandardBrowsableProvider
    {
    }
}
