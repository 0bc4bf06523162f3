// Stand-in for the host framework: the standard supports of a browsable grid (browsing, columns,
namespace Siemens.Automation.FrameApplication.BrowsableGridSupport
{
    // view data); a grid derives its own.
    public class StandardSupportCreatorProvider : AbstractSupportCreatorProvider
    {
    }
}
