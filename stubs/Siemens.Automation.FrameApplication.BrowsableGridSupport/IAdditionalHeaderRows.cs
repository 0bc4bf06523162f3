// Stand-in for the host framework: header rows a grid shows above its column headers.
namespace Siemens.Automation.FrameApplication.BrowsableGridSupport
{
    public interface IAdditionalHeaderRows
    {
    }
}
