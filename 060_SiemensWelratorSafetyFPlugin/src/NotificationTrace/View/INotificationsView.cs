/*
 * View that shows traced transactions. It receives transaction view data for the start, the end
 * and each notification, and it raises ViewClose so its owner can react when it is closed.
 */
using System;
using Siemens.Welrator.Safety.FPlugin.NotificationTrace.Presenter;

namespace Siemens.Welrator.Safety.FPlugin.NotificationTrace.View
{
    internal interface INotificationsView
    {
        event EventHandler ViewClose;
        void Show();

        void DisplayStartTransaction(INotificationTraceTransactionViewData notificationTraceTransactionViewData);
        void DisplayEndTransaction(INotificationTraceTransactionViewData notificationTraceTransactionViewData);
        void DisplayNotification(INotificationTraceTransactionViewData notificationTraceTransactionViewData);
    }
}
