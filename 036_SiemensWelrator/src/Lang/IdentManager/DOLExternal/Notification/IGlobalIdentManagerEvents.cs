namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification {
    using System;
    using Siemens.Automation.ObjectFrame.Notification;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;

    /// <summary>
    /// An interface to get infromation about global ident modification notifications.
    /// </summary>
    public interface IGlobalIdentManagerEvents {
        /// <summary>
        /// Registers for ident changes of interest.
        /// </summary>
        /// <param name="notificationType">
        /// Defines when the notification of interest should be triggered - before modifications of ident are done or after all ident changes are finished.
        /// </param>
        /// <param name="changesOfInterest">
        /// Defines what type of ident changes are of interest.
        /// </param>
        /// <param name="notificationHandler">
        /// The handler being invoked when changes of interest are aplled to idents.
        /// </param>
        /// <returns>
        /// The notification cookie for unregistration on <see cref="IIdentManagerNotificationCookie"/> object.
        /// </returns>
        IIdentManagerNotificationCookie SubscribeForIdents(
            NotificationType notificationType,
            ExtendedIdentChangeTypes changesOfInterest,
            Action<NotificationType, ExtendedIdentChangeTypes, IGlobalIdentChanges> notificationHandler);
    }
}
