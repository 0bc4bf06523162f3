/*
 * Holds the state of one subscription: the id of its notification and whether that notification
 * was already handled. The constructor calls ResetSubscription, so a new instance starts with
 * NotificationId.InvalidId and AlreadyHandled false, the same state a later reset restores.
 */
namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Notification
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Notification;
    using Siemens.Welrator.Lang.Common.Notification.CoreObject;
    using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager;
    using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces;

    internal sealed class ObjectFrameSubscription
    {
        #region Constructor

        public ObjectFrameSubscription()
        {
            this.ResetSubscription();
        }

        #endregion

        #region Properties

        public NotificationId NID { get; set; }

        // Marks whether a notification for this subscription has already been handled.
        public bool AlreadyHandled { get; set; }

        #endregion

        #region Methods

        public void ResetSubscription()
        {
            this.NID = NotificationId.InvalidId;
            this.AlreadyHandled = false;
        }

        #endregion
    }
}
