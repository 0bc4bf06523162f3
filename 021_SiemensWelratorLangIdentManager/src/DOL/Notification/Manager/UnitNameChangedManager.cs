#region Using directives

using System;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces;


#endregion // end of using



namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager
{
    /// <summary>
    /// This class represents a queue entry for the notification queue for notifications on unit changes.
    /// </summary>
    internal class UnitNameChangedManager : NotificationQueueEntry
    {
	    #region methods

        /// <summary>
        /// Carries no data; each notification only tells the handler that a unit name changed.
        /// </summary>
        public UnitNameChangedManager()
            :
            base(SubscriptionKeys.OnUnitNameChanged)
        {
        }

        /// <summary>
        /// Handles the notification.
        /// </summary>
        /// <param name="notificationHandler">Object that handles the actual notification.</param>
        public override void HandleNotification(IIdentNotificationHandler notificationHandler)
        {
            using (notificationHandler.Transaction())
            {
				// The handler works out the actual changes itself, using the active event
				// dispatcher inside the transaction.
				notificationHandler.OnUnitNameChanged(notificationHandler.GetActiveEventDispatcher());
            }
        }

		#endregion // end of methods
    }
}
