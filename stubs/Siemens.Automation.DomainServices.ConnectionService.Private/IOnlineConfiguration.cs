// Stands in for the host framework's Siemens.Automation.DomainServices.ConnectionService.Private interface IOnlineConfiguration.
namespace Siemens.Automation.DomainServices.ConnectionService.Private
{
    public interface IOnlineConfiguration
    {
    }
}
