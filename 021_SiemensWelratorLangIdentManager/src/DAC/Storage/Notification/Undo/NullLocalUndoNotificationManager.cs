/*
 * Supplies a single shared inert local undo notification manager that subscribes to nothing and
 * ignores every notification, reporting itself as unsubscribed with no container.
 */
using ObjectFrame = Siemens.Automation.ObjectFrame;
using IdentManager = Siemens.Welrator.Lang.IdentManager;
using DAC = Siemens.Welrator.Lang.IdentManager.DAC;
using DOL = Siemens.Welrator.Lang.IdentManager.DOL;


namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Notification.Undo
{
    internal sealed class NullLocalUndoNotificationManager :
        Interfaces.ILocalUndoNotificationManager
    {
        #region Public members

        public static readonly Interfaces.ILocalUndoNotificationManager Instance = new NullLocalUndoNotificationManager();

        #endregion

        #region Private constructors

        private NullLocalUndoNotificationManager()
        {
            PerformingUndo = false;
            IsSubscribed = false;
            // ObjectId.Null and a null Context mark that no ident container is attached; callers
            // reading Context here get null.
            IdentContainerId = ObjectFrame.ObjectId.Null;
            Context = null;
        }

        #endregion

        #region Public members

        public void Subscribe()
        {
            // Nothing to do
        }

        public void Unsubscribe()
        {
            // Nothing to do
        }

        /// <summary>
        /// The passed manager is not touched, so no handler runs.
        /// </summary>
        public void HandleNotification(
            IUndoNotificationManager notificationQueue)
        {
            // Nothing to do
        }

        #endregion

        #region ILocalUndoNotificationManager Members

        /// <summary>
        /// Has a setter, but nothing in this class reads it, so setting it changes no behavior
        /// here.
        /// </summary>
        public bool PerformingUndo { get; set; }

        public bool IsSubscribed { get; }

        public ObjectFrame.ObjectId IdentContainerId { get; }

        public ObjectFrame.ICoreContext Context { get; }
        #endregion
    }
}
