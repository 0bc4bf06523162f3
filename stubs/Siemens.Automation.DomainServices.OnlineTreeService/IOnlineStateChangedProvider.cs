// Stands in for the host framework's Siemens.Automation.DomainServices.OnlineTreeService.IOnlineStateChangedProvider.
namespace Siemens.Automation.DomainServices.OnlineTreeService
{
    public interface IOnlineStateChangedProvider
    {
    }
}
