using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.Common.Notification
{
    /// <summary>
    ///     A notification to the database.
    /// </summary>
    [PublicUse]
    public interface IMetaNotification
    {
        /// <summary>
        ///     Gets the type of notification.
        /// </summary>
        NotificationType NotificationType { get; }

        /// <summary>
        ///     Add a creation.
        /// </summary>
        /// <param name="createdObject">Created core object.</param>
        void AddCreation(ObjectId createdObject);

        /// <summary>
        ///     Add a deletion.
        /// </summary>
        /// <param name="deletedObject">Deleted core object.</param>
        void AddDeletion(ObjectId deletedObject);

        /// <summary>
        ///     Notifies all elements.
        /// </summary>
        void Notify();

        /// <summary>
        ///     Add an attribute change.
        /// </summary>
        /// <param name="objectId">Id of the changed core object.</param>
        /// <param name="attributeChange">Changed attribute.</param>
        void AddAttributeChange(ObjectId objectId, IAttributeChange attributeChange);

        /// <summary>
        ///     Add a link change.
        /// </summary>
        ///<param name="objectId">Id of the changed core object.</param>
        /// <param name="linkChange">Changed link.</param>
        void AddLinkChange(ObjectId objectId, ILinkChange linkChange);

        /// <summary>
        ///     Adds the CoreText change.
        /// </summary>
        /// <param name="notificationObjectId">Object id of the notification changed object.</param>
        /// <param name="coreTextBackwardRelationId">The relation identifier of the changed CoreText.</param>
        void AddCoreTextChange(ObjectId notificationObjectId, RelationId coreTextBackwardRelationId);
    }
}
