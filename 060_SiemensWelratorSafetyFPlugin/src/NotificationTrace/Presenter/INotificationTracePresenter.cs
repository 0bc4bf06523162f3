/*
 * Drives the notification trace display. Show brings the display up. The three Display methods
 * report a transaction's start, its notifications and its end, and each one is given the model
 * transaction.
 */
using Siemens.Welrator.Safety.FPlugin.NotificationTrace.Model;

namespace Siemens.Welrator.Safety.FPlugin.NotificationTrace.Presenter
{
    internal interface INotificationTracePresenter
    {
        void Show();

        void DisplayTransactionStart(INotificationTraceTransaction notificationTraceTransaction);
        void DisplayEndTransaction(INotificationTraceTransaction notificationTraceTransaction);
        void DisplayTransactionNotifications(INotificationTraceTransaction notificationTraceTransaction);
    }
}
