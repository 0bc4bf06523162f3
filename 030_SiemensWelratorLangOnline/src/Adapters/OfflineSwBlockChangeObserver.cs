using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.Online.RequiredServices;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Notifications;

namespace Siemens.Welrator.Lang.Online.Adapters
{
    /// <summary>
    /// An adapter class of the <see cref="IOfflineSwBlockChangeObserver"/> interface, which bridges between the SPL Workbench usage of
    /// callbacks for model changes notifications and the actual used notification service
    /// </summary>
    internal class OfflineSwBlockChangeObserver : IOfflineSwBlockChangeObserver
    {
        /// <summary>
        /// Int32.MinValue marks "no subscription"; this relies on the notification service never
        /// returning that value as an id.
        /// </summary>
        private const int INVALID_SUBSCRIPTION_ID = Int32.MinValue;

        private const IecplObjectChangeTypes ObjectAddedChanges = IecplObjectChangeTypes.Inserted;
        private const IecplObjectChangeTypes ObjectDeletedChanges = IecplObjectChangeTypes.Removed;
        private const IecplObjectChangeTypes WellKnownAttributeChanges = IecplObjectChangeTypes.AttributesChangedDirectly
                                                                         | IecplObjectChangeTypes.AttributesChangedIndirectly
                                                                         | IecplObjectChangeTypes.AttributesChangedIndirectlyContained;

        /// <summary>
        /// Any is part of the mask so the Modified attribute check in
        /// AddItemToListIfModifiedAttributeIsChanged gets its notifications.
        /// </summary>
        private const IecplObjectChangeTypes OtherAttributeChanges = IecplObjectChangeTypes.Any;
        private const IecplObjectChangeTypes NameChanged = IecplObjectChangeTypes.NameChanged;
        private const IecplObjectChangeTypes AllObservedChanges = ObjectAddedChanges | ObjectDeletedChanges
                                                                  | WellKnownAttributeChanges | OtherAttributeChanges
                                                                  | NameChanged;

        private readonly IIecplObjectNotificationService m_externalNotificationService;
        private readonly ISwControllerTarget m_offlineTarget;
        private readonly IBlockFactory m_blockFactory;
        private int m_externalSubscriptionId;

        private SwBlocksChangedHandler m_swBlocksChangedHandlers;

        /// <summary>
        /// Event which can communicate the block change notification to dependent module.
        /// SwBlocksChanged event is activated when SwBlocksChanged adds a Handler and deactivated when SwBlocksChange removes the last Handler .
        /// </summary>
        public event SwBlocksChangedHandler SwBlocksChanged
        {
            add
            {
                // The subscription lives only while handlers exist: the first add starts it and
                // removing the last stops it.
                bool isFirstSubscriber = m_swBlocksChangedHandlers == null;
                m_swBlocksChangedHandlers += value;

                if (isFirstSubscriber)
                {
                    Start();
                }
            }
            remove
            {
                m_swBlocksChangedHandlers -= value;

                if (m_swBlocksChangedHandlers == null)
                {
                    Stop();
                }
            }
        }

        /// <summary>
        /// Creates a new instance of the<see cref="T:Siemens.Simatic.Lang.Online.Adapters.OfflineSwBlockChangeObserver"></see> class.
        /// </summary>
        /// <param name="offlineTarget">The offline SW block model target to observe.</param>
        /// <param name="externalNotificationService">The notification service to subscribe and unsubscribe.</param>
        /// <param name="blockFactory">The factory to create the business logic blocks from the SW block model target.</param>
        public OfflineSwBlockChangeObserver(ISwControllerTarget offlineTarget,
            IIecplObjectNotificationService externalNotificationService, IBlockFactory blockFactory)
        {
            if (offlineTarget == null)
            {
                throw new ArgumentNullException("offlineTarget");
            }

            if (externalNotificationService == null)
            {
                throw new ArgumentNullException("externalNotificationService");
            }

            if (blockFactory == null)
            {
                throw new ArgumentNullException("blockFactory");
            }

            m_offlineTarget = offlineTarget;
            m_externalNotificationService = externalNotificationService;
            m_blockFactory = blockFactory;
            m_externalSubscriptionId = INVALID_SUBSCRIPTION_ID;
        }

        /// <summary>
        /// Subscribes for blocks change notification of the given offline target.
        /// </summary>
        private void Start()
        {
            if (m_externalSubscriptionId != INVALID_SUBSCRIPTION_ID)
            {
                throw new InvalidOperationException("there is already a subscription!");
            }

            //We are interested in all notifications on all changes that are made in the underlying target
            ICoreObject targetcoreObject = m_offlineTarget.ToCoreObject();

            // One subscription covers every object in the target for all observed change kinds;
            // the handler then sorts the changes.
            m_externalSubscriptionId = m_externalNotificationService.SubscribeForObjectsInTarget(
                                                                              NotificationType.ModelChangedNotification,
                                                                              AllObservedChanges,
                                                                              targetcoreObject,
                                                                              OnBlocksChanged);
        }

        /// <summary>
        /// Unsubscribes for the block change notification.
        /// </summary>
        private void Stop()
        {
            // The id is copied and cleared before unsubscribing, so a notification arriving during
            // or after the call is not treated as active, and a failing unsubscribe still leaves
            // the observer stopped.
            int currentSubscriptionId = m_externalSubscriptionId;

            if (currentSubscriptionId != INVALID_SUBSCRIPTION_ID)
            {
                //Invalidate the handle before unsubscribing
                m_externalSubscriptionId = INVALID_SUBSCRIPTION_ID;
                m_externalNotificationService.UnsubscribeNotification(currentSubscriptionId);
            }
        }

        /// <summary>
        /// Notification handler for the block change notification.
        /// </summary>
        /// <param name="notificationType">The received notification type.</param>
        /// <param name="changeTypes">The received model change type.</param>
        /// <param name="changes">The affected model changes.</param>
        private void OnBlocksChanged(NotificationType notificationType, IecplObjectChangeTypes changeTypes,
            IIecplObjectChanges changes)
        {
            if (notificationType != NotificationType.ModelChangedNotification)
            {
                throw new ArgumentException("Notified for an unexpected notification type : " +
                                            notificationType.ToString(), "notificationType");
            }

            // Any overlap with the observed mask is accepted, and since the mask holds Any, almost
            // every change kind passes.
            if ((changeTypes & AllObservedChanges) == IecplObjectChangeTypes.None)
            {
                throw new ArgumentException(
                    "Notification does not contain any of the expected changes but " + changeTypes.ToString());
            }

            if (changes == null)
            {
                throw new ArgumentNullException("changes");
            }

            //Group all changes into deleted, added or modified
            var addedBlocks = new List<ISoftwareBlock>();
            var modifiedBlocks = new List<ISoftwareBlock>();
            var removedBlocks = new List<ISoftwareBlock>();
            // One object can land in several lists: for example an inserted object that also has
            // direct attribute changes goes to both added and modified.
            foreach (IIecplObjectChange item in changes.GetChangedIecplObjects())
            {
                AddItemToListIfContainsGivenChanges(item, addedBlocks, ObjectAddedChanges);
                // The modified list can hold the same object twice, once for the attribute flags
                // and once for the Modified attribute check.
                AddItemToListIfContainsGivenChanges(item, modifiedBlocks, WellKnownAttributeChanges);
                AddItemToListIfModifiedAttributeIsChanged(item, modifiedBlocks, changes);
                AddItemToListIfContainsGivenChanges(item, removedBlocks, ObjectDeletedChanges);
            }

            //Call the callback
            if (addedBlocks.Count != 0 || modifiedBlocks.Count != 0 || removedBlocks.Count != 0)
            {
                // Subscribers are called only when at least one list is non-empty, and the three
                // lists are always passed, empty or not.
                m_swBlocksChangedHandlers?.Invoke(addedBlocks, modifiedBlocks, removedBlocks);
            }
        }

        /// <summary>
        /// Adds the given item to the given modification list.
        /// </summary>
        /// <param name="item">The item to add to the modified items list if it has any of the specified changes.</param>
        /// <param name="list">The list to which the item is added.</param>
        /// <param name="changeTypes">The change Types.</param>
        private void AddItemToListIfContainsGivenChanges(IIecplObjectChange item,
                                            IList<ISoftwareBlock> list,
                                            IecplObjectChangeTypes changeTypes)
        {
            // Any one flag of the mask is enough: with the attribute mask, a change
            // with only AttributesChangedDirectly is added.
            if ((item.ChangeTypes & changeTypes) != IecplObjectChangeTypes.None)
            {
                ISoftwareBlock softwareBlock =
                    m_blockFactory.CreateOfflineBlock(item.ChangedObject.CoreObject);
                list.Add(softwareBlock);
            }
        }

        /// <summary>
        /// Some changes of the Modified attribute are withdrawn, this is likely to happen if a partner object is saved,
        /// but its local object is not. Hence we must actively check if the modified flag has changed.
        /// </summary>
        /// <param name="item">The item to add to the modified items list if it has any of the specified changes.</param>
        /// <param name="modificationList">The list to which the item is added.</param>
        /// <param name="changes">The changes of SPLObject.</param>
        private void AddItemToListIfModifiedAttributeIsChanged(IIecplObjectChange item, IList<ISoftwareBlock> modificationList, IIecplObjectChanges changes)
        {
            // Changes carrying any bit of Any are checked here; the attribute name is then
            // compared exactly and case-sensitively.
            if ((item.ChangeTypes & IecplObjectChangeTypes.Any) != IecplObjectChangeTypes.None)
            {
                if (changes.GetChangedAttributes(item.ChangedObject)
                    .Any(attribute => attribute.AttributeName == "Modified"))
                {
                    ISoftwareBlock softwareBlock =
                        m_blockFactory.CreateOfflineBlock(item.ChangedObject.CoreObject);
                    modificationList.Add(softwareBlock);
                }
            }
        }
    }
}
