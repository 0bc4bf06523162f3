/*
 * Forwards display requests from the trace to the window. Each transaction is passed on through an
 * "as" cast to INotificationTraceTransactionViewData, which yields null for a transaction that
 * does not implement it.
 */
using Siemens.Welrator.Safety.FPlugin.NotificationTrace.Model;
using Siemens.Welrator.Safety.FPlugin.NotificationTrace.View;

namespace Siemens.Welrator.Safety.FPlugin.NotificationTrace.Presenter
{
    internal class NotificationTracePresenter : INotificationTracePresenter
    {
        private readonly INotificationsView m_View;

        public NotificationTracePresenter(INotificationsView view)
        {
            m_View = view;
        }

        public void Show()
        {
            m_View.Show();
        }

        public void DisplayTransactionStart(INotificationTraceTransaction notificationTraceTransaction)
        {
            m_View.DisplayStartTransaction(notificationTraceTransaction as INotificationTraceTransactionViewData);
        }

        public void DisplayEndTransaction(INotificationTraceTransaction notificationTraceTransaction)
        {
            m_View.DisplayEndTransaction(notificationTraceTransaction as INotificationTraceTransactionViewData);
        }

        /// <summary>
        /// Passes the whole transaction; the view adds one row for each generic change entry it
        /// holds.
        /// </summary>
        public void DisplayTransactionNotifications(INotificationTraceTransaction notificationTraceTransaction)
        {
            m_View.DisplayNotification(notificationTraceTransaction as INotificationTraceTransactionViewData);
        }
    }
}
