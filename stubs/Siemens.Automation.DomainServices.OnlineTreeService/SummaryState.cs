// Stands in for the host framework's Siemens.Automation.DomainServices.OnlineTreeService.SummaryState: the state an
// object shows as the summary of its online tree, a value (its providers start from default(SummaryState) and set
// its main state).
namespace Siemens.Automation.DomainServices.OnlineTreeService
{
    public struct SummaryState
    {
        public MainState MainState { get; set; }
    }
}
