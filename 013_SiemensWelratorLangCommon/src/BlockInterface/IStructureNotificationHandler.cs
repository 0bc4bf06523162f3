using System.Collections.Generic;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.Common.BlockInterface;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.Common.BlockInterface
{
    /// <summary>
    /// Interface for structure notification handler
    /// </summary>
    [PublicUse]
    public interface IStructureNotificationHandler
    {
        /// <summary>
        /// Unsubscribe last observer
        /// </summary>
        void UnsubscribeLastObserver();

        /// <summary>
        /// Method to raise a changed event for structure notification
        /// </summary>
        /// <param name="notificationType">notificationType of the event</param>
        /// <param name="blockInterfaceChangeType">change type of the StructureChange</param>
        /// <param name="changedItems">changed items since last event</param>
        void RaiseChangedEvent(
            NotificationType notificationType,
            BlockInterfaceNotificationChangeTypes blockInterfaceChangeType,
            IEnumerable<ItemData> changedItems);

        /// <summary>
        /// Method to map the "BlockInterfaceNotificationChangeTypes" to "ItemChanges"
        /// </summary>
        /// <param name="changes">BlockInterfaceNotificationChangeTypes</param>
        /// <returns>item changes</returns>
        ItemChanges MapToItemChanges(BlockInterfaceNotificationChangeTypes changes);

        /// <summary>
        /// Method to transform the collection of <c>IBlockInterfaceNotificationChanges</c> to an ItemId
        /// collection.
        /// </summary>
        /// <param name="listOfChangedItems">list of the changes</param>
        /// <returns>collection of StructureProvider item IDs</returns>
        PEList<ItemData> TransformMemberInformationContainerToItemId(
            PEList<IBlockInterfaceNotificationChanges> listOfChangedItems);

        /// <summary>
        /// Method to transform the collection of <c>CoreObject</c> to an ItemId collection
        /// </summary>
        /// <param name="listOfDetailedItems">list of necessary changes</param>
        /// <returns>collection of ItemIds</returns>
        IEnumerable<ItemId> TransformRootInformationContainerToItemId(
            IEnumerable<ICoreObject> listOfDetailedItems);

        /// <summary>
        /// Method to add a changed event.
        /// </summary>
        /// <param name="notificationType">Is used for the structure notification.</param>
        /// <param name="itemChanges">Item changes enum.</param>
        /// <param name="changedStructureItems">Changed structure item id.</param>
        void SaveChangedEvent(
            NotificationType notificationType,
            ItemChanges itemChanges,
            ItemId changedStructureItems);

        /// <summary>
        /// Method to flush all changed events.
        /// </summary>
        /// <param name="sendWriteNotifications">Is used for the structure notification.</param>
        /// <param name="sendReadNotifications">Is used for the structure notification.</param>        
        void Flush(
            bool sendWriteNotifications = false,
            bool sendReadNotifications = false);
    }
}
