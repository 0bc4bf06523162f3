/*
 * Switches storage notifications on with a given notification service and off again; the off call
 * takes no service.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.PlcLanguages.VatService.Layout;

namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling
{
    internal interface IVarTableStorageNotifications
    {
        void EnableNotifications(INotificationService notificationService);
        void DisableNotifications();
    }
}
