// Stand-in for the host framework: creates the supports of a browsable grid; a grid derives its
namespace Siemens.Automation.FrameApplication.BrowsableGridSupport
{
    // own and overrides the supports it brings.
    public abstract class AbstractSupportCreatorProvider
    {
    }
}
