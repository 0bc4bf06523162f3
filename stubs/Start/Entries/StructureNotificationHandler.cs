// Stands in for the host framework's structure provider as it takes the block interfaces' structure notifications of an
// opened project: the handler (013's IStructureNotificationHandler) it subscribes to each structure notification forwarder
// once the forwarder is attached (Dlc.cs). The start's project has no structure views and no observers of the provider: a
// change raised, saved or flushed reaches none. A whole object's item id is its id with the empty member id, as the
// forwarders make theirs.
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.CommonServices.CommonObjectIdService;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Common.BlockInterface;

namespace Start.Entries
{
    public sealed class StructureNotificationHandler : IStructureNotificationHandler
    {
        /// <summary>No observer subscribes to the start's structure provider.</summary>
        public void UnsubscribeLastObserver()
        {
        }

        /// <summary>Passed on to the provider's observers: none.</summary>
        public void RaiseChangedEvent(NotificationType notificationType, BlockInterfaceNotificationChangeTypes blockInterfaceChangeType, IEnumerable<ItemData> changedItems)
        {
        }

        /// <summary>The provider's item changes stand in with NoChanges alone (no other is named in the tree), and no structure
        /// view of the start holds items that would change.</summary>
        public ItemChanges MapToItemChanges(BlockInterfaceNotificationChangeTypes changes) => ItemChanges.NoChanges;

        /// <summary>A member's item id is its common object id, which the framework's common object id service gives; it is not here.</summary>
        public PEList<ItemData> TransformMemberInformationContainerToItemId(PEList<IBlockInterfaceNotificationChanges> listOfChangedItems)
        {
            throw new NotSupportedException("the framework's common object id service, which gives a member's item id, is not here");
        }

        public IEnumerable<ItemId> TransformRootInformationContainerToItemId(IEnumerable<ICoreObject> listOfDetailedItems)
        {
            return listOfDetailedItems.Select(root => new ItemId(root.Id, CommonObjectId.EmptyId)).ToArray();
        }

        /// <summary>Kept for the provider's observers until a flush: none.</summary>
        public void SaveChangedEvent(NotificationType notificationType, ItemChanges itemChanges, ItemId changedStructureItems)
        {
        }

        public void Flush(bool sendWriteNotifications = false, bool sendReadNotifications = false)
        {
        }
    }
}
