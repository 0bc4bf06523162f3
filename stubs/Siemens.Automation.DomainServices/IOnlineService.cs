// Stands in for the host framework's Siemens.Automation.DomainServices.IOnlineService.
using Siemens.Automation.DomainModel;
namespace Siemens.Automation.DomainServices
{
    public interface IOnlineService
    {
        bool IsOnline { get; }
        Siemens.Automation.ObjectFrame.ICoreObject FindOfflineTarget(Siemens.Automation.ObjectFrame.ICoreObject onlineTarget);
        Siemens.Automation.ObjectFrame.ICoreObject FindOnlineTarget(Siemens.Automation.ObjectFrame.ICoreObject offlineTarget);
        TargetOnlineState GetOnlineState(Siemens.Automation.ObjectFrame.ICoreObject target);
        bool IsOfflineTarget(Siemens.Automation.ObjectFrame.ICoreObject target);
        /// <summary>Raised when a target goes online or offline.</summary>
        event System.EventHandler<OnlineStateChangedEventArgs> OnlineStateChanged;
    }
}
