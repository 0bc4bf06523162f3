// Stands in for the host framework's Siemens.Automation.DomainServices.IOnlineService.
namespace Siemens.Automation.DomainServices
{
    public interface IOnlineService
    {
    }
}
