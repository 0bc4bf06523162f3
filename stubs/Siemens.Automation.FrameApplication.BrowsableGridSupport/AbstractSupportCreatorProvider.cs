// Stand-in for the host framework: creates the supports of a browsable grid; a grid derives its
// own and overrides the supports it brings.
namespace Siemens.Automation.FrameApplication.BrowsableGridSupport
{
    public abstract class AbstractSupportCreatorProvider
    {
    }
}
