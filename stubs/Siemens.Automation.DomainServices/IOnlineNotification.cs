// Stands in for the host framework's Siemens.Automation.DomainServices.IOnlineNotification.
namespace Siemens.Automation.DomainServices
{
    public interface IOnlineNotification
    {
        bool CanGoOffline(Siemens.Automation.ObjectFrame.ICoreObject target);
        OnlineUpdatePriority GetUpdatePriority(Siemens.Automation.ObjectFrame.ICoreObject target);
        void GoingOffline(Siemens.Automation.ObjectFrame.ICoreObjectCollection targetList);
        void GoingOnline(Siemens.Automation.ObjectFrame.ICoreObjectCollection targetList);
        void GoneOnline(Siemens.Automation.ObjectFrame.ICoreObject target);
    }
}
