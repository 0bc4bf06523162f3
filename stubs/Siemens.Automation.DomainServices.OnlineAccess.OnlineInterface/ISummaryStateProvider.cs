// Stands in for the host framework's Siemens.Automation.DomainServices.OnlineAccess.OnlineInterface interface ISummaryStateProvider.
namespace Siemens.Automation.DomainServices.OnlineAccess.OnlineInterface
{
    public interface ISummaryStateProvider
    {
    }
}
