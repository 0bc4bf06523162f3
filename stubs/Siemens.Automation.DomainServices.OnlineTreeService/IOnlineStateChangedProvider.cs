// Stands in for the host framework's Siemens.Automation.DomainServices.OnlineTreeService.IOnlineStateChangedProvider.
namespace Siemens.Automation.DomainServices.OnlineTreeService
{
    public interface IOnlineStateChangedProvider
    {
        TargetDetailedOnlineState GetTargetDetailedOnlineState(Siemens.Automation.ObjectFrame.ICoreObject target);
        void RegisterForOnlineStateChanged(IOnlineStateChangedObserver observer);
        void UnRegisterForOnlineStateChanged(IOnlineStateChangedObserver observer);
    }
}
