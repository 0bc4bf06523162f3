using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.Common.Notification
{
    /// <summary>
    ///     A change of an object.
    ///     The change object itself should not be used as the basis for a client cache, because the change objects might be
    ///     filtered/merged from outside.
    ///     An client should copy the informations out to an own client object or should keep a reference on the changed object
    ///     e.g. if change.Notification == NotificationType.Rise then isKeptAlive = true; this.keptAliveCore = change.CoreObject
    /// </summary>
    /// <typeparam name="TObject">Type of the changed object.</typeparam>
    /// <typeparam name="TDescription">Type of the description of the change.</typeparam>
    [PublicUse]
    public interface IObjectChange<out TObject, out TDescription>
        where TDescription : INotificationDescription  
    {
        /// <summary>
        ///     Gets the NotificationType the description belongs to (legacy, should be removed)
        /// </summary>
        NotificationType NotificationType { get; }

        /// <summary>
        ///     Gets the changed object (not valid for NotificationType.Delete).
        /// </summary>
        TObject ChangedObject { get; }

        /// <summary>
        ///     Gets the description object (not valid for NotificationType.Delete).
        /// </summary>
        TDescription Changes { get; }
    }
}
