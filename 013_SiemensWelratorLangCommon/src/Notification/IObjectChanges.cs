using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.Common.Notification
{
    /// <summary>
    ///     A collection of object changes.
    ///     The change object itself should not be used as the basis for a client cache, because the change objects might be
    ///     filtered/merged from outside.
    ///     An client should copy the informations out to an own client object or should keep an reference on the changed object
    ///     e.g. if change.Notification == NotificationType.Rise then isKeptAlive = true; this.keptAliveCore = change.CoreObject
    /// </summary>
    /// <typeparam name="TChange">Type of the change.</typeparam>
    /// <typeparam name="TObject">Type of the changed object.</typeparam>
    /// <typeparam name="TDescription">Type of the description of the change.</typeparam>
    [SuppressMessage("Microsoft.Design", "CA1005:AvoidExcessiveParametersOnGenericTypes",
        Justification = "APPROVED TIA V16")]
    [PublicUse]
    public interface IObjectChanges<out TChange, TObject, TDescription>
        where TChange : IObjectChange<TObject, TDescription>
        where TDescription : INotificationDescription
    {
        /// <summary>
        ///     Gets the NotificationType the description belongs to (legacy, should be removed)
        /// </summary>
        NotificationType NotificationType { get; }

        /// <summary>
        ///     Gets object changes.
        /// </summary>
        IEnumerable<TChange> ObjectChanges { get; }
    }
}
