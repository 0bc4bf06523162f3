using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.Common.Notification
{
    /// <summary>
    ///     A change of a core object.
    ///     The change object itself should not be used as the basis for a client cache, because the change objects might be
    ///     filtered/merged from outside.
    ///     An client should copy the informations out to an own client object or should keep a reference on the changed object
    ///     itself
    ///     e.g. if change.Notification == NotificationType.Rise then isKeptAlive = true; this.keptAliveCore = change.CoreObject
    /// </summary>
    [PublicUse]
    public interface ICoreObjectChange : IObjectChanges
    {
        /// <summary>
        ///     Gets the notification the descriprion belongs to (legacy, should be removed)
        /// </summary>
        NotificationType Notification { get; }

        /// <summary>
        ///     Gets the ObjectId of the corresponding core object (not valid for NotificationType.Delete)
        /// </summary>
        ObjectId ObjectId { get; }

        /// <summary>
        ///     Gets the corresponding core object (not valid for NotificationType.Delete)
        /// </summary>
        ICoreObject CoreObject { get; }

        /// <summary>
        ///     Gets a value indicating whether this change is a TRef Change.
        /// </summary>
        bool IsTrefChange { get; }
    }
}
