/*
 * Connects one ident container to the global notification manager for undo: once subscribed it is
 * registered with that manager, and when HandleNotification is called it lets the passed undo
 * notification manager dispatch to this instance's own handler. Dispatch is skipped unless the
 * instance is subscribed and the handler reports a valid context. PerformingUndo is true only
 * while that dispatch runs, and the container's Id and Context are exposed to callers.
 */
using System;
using Automation = Siemens.Automation;
using ObjectFrame = Siemens.Automation.ObjectFrame;
using Welrator = Siemens.Welrator;
using Lang = Siemens.Welrator.Lang;
using IdentManager = Siemens.Welrator.Lang.IdentManager;
using DAC = Siemens.Welrator.Lang.IdentManager.DAC;
using PrivateDAC = Siemens.Welrator.Lang.IdentManager.DACPrivate;
using DOL = Siemens.Welrator.Lang.IdentManager.DOL;


namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Notification.Undo
{
    internal sealed class LocalUndoNotificationManager :
        Interfaces.ILocalUndoNotificationManager
    {
        #region Constructors

        /// <summary>
        /// All three dependencies are required; a null one throws ArgumentNullException. The
        /// container's Id is read once here and kept, while Context is read from the container on
        /// each access.
        /// </summary>
        public LocalUndoNotificationManager(
            PrivateDAC.Notification.IUndoNotificationHandler handler,
            ObjectFrame.ICoreObject identContainer,
            DOL.Notification.Manager.Interfaces.IGlobalNotificationManager gnm)
        {
            if (handler == null)
                throw new ArgumentNullException("handler");
            if (identContainer == null)
                throw new ArgumentNullException("identContainer");
            if (gnm == null)
                throw new ArgumentNullException("gnm");

            m_NotificationHandler = handler;
            m_IdentContainer = identContainer;
            IdentContainerId = m_IdentContainer.Id;
            m_GlobalNotificationManager = gnm;

            IsSubscribed = false;
            PerformingUndo = false;
        }

        #endregion

        #region Public properties

        public bool IsSubscribed { get; private set; }

        public ObjectFrame.ObjectId IdentContainerId { get; }

        public bool PerformingUndo { get; set; }

        #endregion

        #region Public methods

        public void Subscribe()
        {
            // Unlike Unsubscribe, no IsSubscribed check is made, so each call is passed on to the
            // global manager.
            m_GlobalNotificationManager.SubscribeForUndo(this);
            IsSubscribed = true;
        }

        public void Unsubscribe()
        {
            // Avoids asking the global manager to remove a registration this instance never made
            // or has already removed.
            if (IsSubscribed == false)
                return;

            m_GlobalNotificationManager.UnsubscribeForUndo(this);
            IsSubscribed = false;
        }

        public void HandleNotification(
            IUndoNotificationManager undoNotificationManager)
        {
            if (IsSubscribed == false ||
                IsNotificationHandlingPossible() == false)
                return;

            try
            {
                // Set before dispatch and cleared in finally, so an exception from the handler
                // still leaves PerformingUndo false.
                PerformingUndo = true;
                undoNotificationManager.HandleNotification(m_NotificationHandler);
            }
            finally
            {
                PerformingUndo = false;
            }

        }

        #endregion

        #region Private methods

        private bool IsNotificationHandlingPossible()
        {
            // Delegates entirely to the handler; a false result makes HandleNotification return
            // without dispatching.
            return m_NotificationHandler.HasValidContext();
        }

        #endregion
        #region Public Properties

        /// <summary>
        /// The ICoreContext of the IdentContainer object.
        /// </summary>
        public ObjectFrame.ICoreContext Context
        {
            get
            {
                return m_IdentContainer.Context;
            }
        }

        #endregion

        #region Private fields

        private readonly PrivateDAC.Notification.IUndoNotificationHandler m_NotificationHandler;
        private readonly ObjectFrame.ICoreObject m_IdentContainer;
        private readonly DOL.Notification.Manager.Interfaces.IGlobalNotificationManager m_GlobalNotificationManager;

        #endregion
    }
}
