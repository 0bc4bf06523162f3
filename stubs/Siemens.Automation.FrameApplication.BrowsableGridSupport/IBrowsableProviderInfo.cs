// Stands in for the host framework's Siemens.Automation.FrameApplication.BrowsableGridSupport interface IBrowsableProviderInfo:
// what a standard browsable provider is made from (the generic browser is one).
namespace Siemens.Automation.FrameApplication.BrowsableGridSupport
{
    public interface IBrowsableProviderInfo
    {
    }
}
