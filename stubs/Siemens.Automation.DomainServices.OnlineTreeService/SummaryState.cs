// Stands in for the host framework's Siemens.Automation.DomainServices.OnlineTreeService.SummaryState.
namespace Siemens.Automation.DomainServices.OnlineTreeService
{
    public class SummaryState
    {
    }
}
