// Stands in for the host framework's Siemens.Automation.DomainServices.OnlineTreeService.IOnlineStateChangedObserver.
namespace Siemens.Automation.DomainServices.OnlineTreeService
{
    public interface IOnlineStateChangedObserver
    {
        void OnlineStateUpdate(System.Collections.Generic.IList<Siemens.Automation.ObjectFrame.ICoreObject> targetList);
    }
}
