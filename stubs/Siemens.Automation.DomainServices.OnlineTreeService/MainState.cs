// Stands in for the host framework's Siemens.Automation.DomainServices.OnlineTreeService enum MainState: the main
// state of an online tree summary (none, enabled, a warning, or unknown).
namespace Siemens.Automation.DomainServices.OnlineTreeService
{
    public enum MainState
    {
        None,
        Enabled,
        Warning,
        Unknown,
    }
}
