// Stands in for the host framework's Siemens.Automation.ObjectFrame.Notification interface IBusinessLogicNotification, as the PLC languages name it.
namespace Siemens.Automation.ObjectFrame.Notification
{
    public interface IBusinessLogicNotification
    {
        void OnModelChanged(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges);
    }
}
