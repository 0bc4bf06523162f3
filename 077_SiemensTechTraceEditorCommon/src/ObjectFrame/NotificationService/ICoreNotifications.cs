namespace Siemens.TechTrace.Editor.Common.ObjectFrame.NotificationService
{
    /// <summary>
    /// Additional core notifications
    /// </summary>
    interface ICoreNotifications
    {
        /// <summary>
        /// Occurs when an object is created.
        /// </summary>
        event System.EventHandler<CoreNotificationsObjectChangedEventArgs> ObjectCreated;
        /// <summary>
        /// Occurs when an object is deleted.
        /// </summary>
        event System.EventHandler<CoreNotificationsObjectChangedEventArgs> ObjectDeleted;
        /// <summary>
        /// Occurs when an object link has been changed.
        /// </summary>
        event System.EventHandler<CoreNotificationsObjectChangedEventArgs> ObjectLinkChanged;
        /// <summary>
        /// Occurs when an object attribute has been changed, add or removed.
        /// </summary>
        event System.EventHandler<CoreNotificationsObjectChangedEventArgs> ObjectAttributeChanged;
    }
}
