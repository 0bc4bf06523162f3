using System.Collections.Generic;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.Common.Notification
{
    /// <summary>
    ///     A description for Meta notifications.
    /// </summary>
    [PublicUse]
    public interface IMetaDescription
    {
        /// <summary>
        ///     Gets a value indicating whether notify creation.
        /// </summary>
        bool NotifyCreation { get; }

        /// <summary>
        ///     Gets a value indicating whether notify deletion.
        /// </summary>
        bool NotifyDeletion { get; }

        /// <summary>
        ///     Gets a value indicating whether notify trefCreation.
        /// </summary>
        bool NotifyTrefCreation { get; }

        /// <summary>
        ///     Gets a value indicating whether notify trefDeletion.
        /// </summary>
        bool NotifyTrefDeletion { get; }

        /// <summary>
        ///     Gets the type of notification.
        /// </summary>
        NotificationType TypeOfNotification { get; }

        /// <summary>
        ///     Gets the valid types.
        /// </summary>
        IEnumerable<TypeId> ValidTypes { get; }

        /// <summary>
        ///     Gets the filter.
        /// </summary>
        IInstanceFilter Filter { get; }

        /// <summary>
        ///     Gets the attribute descriptions.
        /// </summary>
        IEnumerable<AttributeDescriptor> AttributeDescriptions { get; }

        /// <summary>
        ///     Gets the link ids for all backlinks.
        /// </summary>
        IEnumerable<RelationId> NotifyLinks { get; }

        /// <summary>
        ///     Gets the link ids for all backlinks.
        /// </summary>
        IDictionary<TypeId, IEnumerable<RelationId>> CategorisedCoreTextBackRelations { get; }

        /// <summary>
        ///     Creates the meta notification.
        /// </summary>
        /// <returns>
        ///     Meta database notification.
        /// </returns>
        IMetaNotification CreateMetaNotification();
    }
}
