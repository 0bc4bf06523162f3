// Stand-in for the host framework: the standard supports of a browsable grid (browsing, columns,
// view data); a grid derives its own.
namespace Siemens.Automation.FrameApplication.BrowsableGridSupport
{
    public class StandardSupportCreatorProvider : AbstractSupportCreatorProvider
    {
    }
}
