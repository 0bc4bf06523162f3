/*
 * Keeps one shared set of three undo subscriptions on the notification service for two registries:
 * local managers keyed by ident container id and global handlers keyed by Guid. The first
 * Subscribe call takes the service and context from that subscriber and registers for undo of
 * container attribute changes, container link changes and part changes. The unsubscribe that
 * leaves both registries empty removes those subscriptions again. One undo can raise several of
 * these notifications, so the callback that runs first builds an UndoNotificationManager, notifies
 * subscribers, and sets AlreadyHandled on each other subscription its changes cover; those
 * callbacks then only clear the flag and return.
 */
namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Notification
{
    using System;
    using System.Collections.Generic;
    using Siemens.Automation.Basics.Collections.Extensions;
    using Siemens.Automation.Basics.Collections.Generic;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Notification;
    using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
    using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager;
    using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
    using Siemens.Welrator.Lang.Model.Idents;
    using Siemens.Welrator.PlcLanguages.IdentManager;

    internal class GlobalUndoNotificationManagerImpl
    {
        /// <summary>
        /// True while either registry has an entry; Subscribe and UnsubscribeNotifications use it
        /// to decide when to register or remove the service subscriptions.
        /// </summary>
        public bool HasSubscriptions
        {
            get
            {
                return HasLocalSubscriptions || HasGlobalSubscriptions;
            }
        }

        public bool HasLocalSubscriptions
        {
            get { return m_Subscriptions.Count != 0; }
        }

        public bool HasGlobalSubscriptions
        {
            get { return m_GlobalSubscriptions.Count != 0; }
        }

        /// <summary>
        /// Set once the three service subscriptions are registered and cleared when they are
        /// removed; every undo callback returns immediately while it is false.
        /// </summary>
        public bool IsSubscribed
        {
            get;
            private set;
        }

        /// <summary>
        /// True while any of the three subscriptions holds an AlreadyHandled flag, which means that
        /// subscription's callback will skip its next notification.
        /// </summary>
        internal bool IsInterlacingActive
        {
            get
            {
                return m_IdentContainerAttributeChangedSubscription.AlreadyHandled ||
                       m_ChangedPartsUndoSubscription.AlreadyHandled ||
                       m_IdentContainerLinkChangesUndoSubscription.AlreadyHandled;
            }
        }

        /// <summary>
        /// Returns the live registry itself, so entries added or removed through it change which
        /// containers NotifySubscribers reaches.
        /// </summary>
        internal IDictionary<ObjectId, ILocalUndoNotificationManager> Subscriptions
        {
            get
            {
                return m_Subscriptions;
            }
        }

        internal IDictionary<Guid, IGlobalUndoNotificationHandler> GlobalSubscriptions
        {
            get
            {
                return m_GlobalSubscriptions;
            }
        }

        /// <summary>
        /// Starts with empty registries, fresh subscription records and no service or context; the
        /// service and context are filled only by the first Subscribe call.
        /// </summary>
        internal GlobalUndoNotificationManagerImpl()
        {
            m_Subscriptions = new PEDictionary<ObjectId, ILocalUndoNotificationManager>();
            m_GlobalSubscriptions = new PEDictionary<Guid, IGlobalUndoNotificationHandler>();
            m_IdentContainerAttributeChangedSubscription = new ObjectFrameSubscription();
            m_IdentContainerLinkChangesUndoSubscription = new ObjectFrameSubscription();
            m_ChangedPartsUndoSubscription = new ObjectFrameSubscription();
            m_OFNotificationService = null;
            m_Context = null;
        }

        /// <summary>
        /// Callback for undo of ident part changes. If another callback already covered this undo,
        /// the flag is cleared and the notification is dropped; otherwise the changes are processed
        /// and the flags of the other subscriptions are set.
        /// </summary>
        private void OnUndoPartsChanged(NotificationType notificationType,
                                        ModelChangeTypes modelChangeTypes,
                                        IModelChanges modelChanges)
        {
            if (!IsSubscribed)
            {
                return;
            }

            if (m_ChangedPartsUndoSubscription.AlreadyHandled)
            {
                m_ChangedPartsUndoSubscription.AlreadyHandled = false;
                return;
            }

            var manager = OnUndo(modelChanges);
            UndoPartsChangedInterlacing(manager);
        }

        /// <summary>
        /// Marks the link subscription when parts were created or deleted or external links
        /// changed, and marks the container-attribute subscription when container data changed, so
        /// their callbacks for the same undo do not notify subscribers again. The cast requires the
        /// concrete UndoNotificationManager that OnUndo creates.
        /// </summary>
        protected void UndoPartsChangedInterlacing(IUndoNotificationManager undoNotificationManager)
        {
            var manager = (UndoNotificationManager) undoNotificationManager;
            if (manager.HasCreatedDeletedParts || manager.HasExternalLinkChanges)
            {
                m_IdentContainerLinkChangesUndoSubscription.AlreadyHandled = true;
            }

            if (manager.HasChangedIdentContainerData)
            {
                m_IdentContainerAttributeChangedSubscription.AlreadyHandled = true;
            }
        }

        /// <summary>
        /// Callback for undo of link additions or removals on ident containers; it follows the same
        /// skip-or-process pattern as OnUndoPartsChanged.
        /// </summary>
        private void OnUndoExternalLinkChanged(NotificationType notificationType,
                                               ModelChangeTypes modelChangeTypes,
                                               IModelChanges modelChanges)
        {
            if (!IsSubscribed)
            {
                return;
            }

            if (m_IdentContainerLinkChangesUndoSubscription.AlreadyHandled)
            {
                m_IdentContainerLinkChangesUndoSubscription.AlreadyHandled = false;
                return;
            }

            var manager = OnUndo(modelChanges);
            UndoExternalLinkChangedInterlacing(manager);
        }

        /// <summary>
        /// Counterpart for a link-change notification: marks the parts subscription when parts
        /// changed and the container-attribute subscription when container data changed.
        /// </summary>
        protected void UndoExternalLinkChangedInterlacing(IUndoNotificationManager undoNotificationManager)
        {
            var manager = (UndoNotificationManager) undoNotificationManager;
            if (manager.HasChangedParts)
            {
                m_ChangedPartsUndoSubscription.AlreadyHandled = true;
            }

            if (manager.HasChangedIdentContainerData)
            {
                m_IdentContainerAttributeChangedSubscription.AlreadyHandled = true;
            }
        }

        /// <summary>
        /// Callback for undo of attribute changes on ident containers, using the same
        /// skip-or-process pattern.
        /// </summary>
        private void OnUndoContainerAttributesChanged(NotificationType notificationType,
                                                      ModelChangeTypes modelChangeTypes,
                                                      IModelChanges modelChanges)
        {
            if (!IsSubscribed)
            {
                return;
            }

            if (m_IdentContainerAttributeChangedSubscription.AlreadyHandled)
            {
                m_IdentContainerAttributeChangedSubscription.AlreadyHandled = false;
                return;
            }

            var manager = OnUndo(modelChanges);
            UndoContainerAttributesChangedInterlacing(manager);
        }

        /// <summary>
        /// Marks the parts subscription when parts changed, and the link subscription when parts
        /// were created or deleted or external links changed.
        /// </summary>
        protected void UndoContainerAttributesChangedInterlacing(IUndoNotificationManager undoNotificationManager)
        {
            var manager = (UndoNotificationManager) undoNotificationManager;
            if (manager.HasChangedParts)
            {
                m_ChangedPartsUndoSubscription.AlreadyHandled = true;
            }

            if (manager.HasCreatedDeletedParts || manager.HasExternalLinkChanges)
            {
                m_IdentContainerLinkChangesUndoSubscription.AlreadyHandled = true;
            }
        }

        /// <summary>
        /// Builds one manager over the whole change set and passes the ids of all three
        /// subscriptions, not only the one that fired. It then notifies subscribers and returns the
        /// manager for the interlacing step.
        /// </summary>
        protected IUndoNotificationManager OnUndo(IModelChanges modelChanges)
        {
            var manager = new UndoNotificationManager(m_Context);
            manager.CollectRelevantNotifications(modelChanges,
                                        m_IdentContainerLinkChangesUndoSubscription.NID,
                                        m_IdentContainerAttributeChangedSubscription.NID,
                                        m_ChangedPartsUndoSubscription.NID);
            NotifySubscribers(manager);

            return manager;
        }

        protected void NotifySubscribers(IUndoNotificationManager manager)
        {
            var copiedSubscriptions = NotificationManagerHelper.CopySubscriptions(m_Subscriptions);
            foreach (var kvp in copiedSubscriptions)
            {
                // A local manager is called only when the collected changes concern its own ident
                // container; global handlers below receive UndoChanges for every processed undo
                // without this filter.
                if (manager.HasChangesForIdentContainer(kvp.Key))
                {
                    kvp.Value.HandleNotification(manager);
                }
            }

            var copiedSubscriptionsGlobal = NotificationManagerHelper.CopySubscriptions(m_GlobalSubscriptions);

            foreach (var kvp in copiedSubscriptionsGlobal)
            {
                kvp.Value.HandleNotification(manager.UndoChanges);
            }
        }

        /// <summary>
        /// Only the first subscriber of either kind supplies the notification service and context,
        /// and these are used for all later undo processing; the contexts of later subscribers are
        /// not read.
        /// </summary>
        public void Subscribe(ILocalUndoNotificationManager localNotificationManager)
        {
            if (!HasSubscriptions)
            {
                m_OFNotificationService = (INotificationService) localNotificationManager.Context.Persistence.GetService(typeof(INotificationService));
                m_Context = localNotificationManager.Context;
                SubscribeInternal();
                IsSubscribed = true;
            }

            // The subscriber is added after SubscribeInternal, so registration always happens once
            // the service subscriptions exist.
            AddSubscriptionToList(localNotificationManager);
        }

        public void Subscribe(IGlobalUndoNotificationHandler globalUndoNotificationHandler)
        {
            if (!HasSubscriptions)
            {
                m_OFNotificationService = (INotificationService) globalUndoNotificationHandler.Context.Persistence.GetService(typeof(INotificationService));
                m_Context = globalUndoNotificationHandler.Context;
                SubscribeInternal();
                IsSubscribed = true;
            }

            AddSubscriptionToList(globalUndoNotificationHandler);
        }

        /// <summary>
        /// Subscribing the same instance again for its container does nothing; a different instance
        /// for an already registered container id throws IdentManagerException.
        /// </summary>
        protected void AddSubscriptionToList(ILocalUndoNotificationManager localNotificationManager)
        {
            if (!m_Subscriptions.ContainsKey(localNotificationManager.IdentContainerId))
            {
                m_Subscriptions.Add(localNotificationManager.IdentContainerId, localNotificationManager);
            }
            else
            {
                if (!m_Subscriptions[localNotificationManager.IdentContainerId].Equals(localNotificationManager))
                {
                    throw new IdentManagerException(
                        "Two different LocalUndoNotificationManager instances try to subscribe for the same IdentContainer");
                }
            }
        }

        /// <summary>
        /// Same rule for global handlers keyed by Id: an existing instance is ignored, and a
        /// different instance with the same Id throws.
        /// </summary>
        protected void AddSubscriptionToList(IGlobalUndoNotificationHandler globalUndoNotificationHandler)
        {
            if (!m_GlobalSubscriptions.ContainsKey(globalUndoNotificationHandler.Id))
            {
                m_GlobalSubscriptions.Add(globalUndoNotificationHandler.Id, globalUndoNotificationHandler);
            }
            else
            {
                if (!m_GlobalSubscriptions[globalUndoNotificationHandler.Id].Equals(globalUndoNotificationHandler))
                {
                    throw new IdentManagerException("Two different GlobalUndoNotificationHandler instances try to subscribe with the same Id");
                }
            }
        }

        /// <summary>
        /// Registers the three undo subscriptions and stores each returned notification id, which
        /// UnsubscribeInternal later passes back to the service.
        /// </summary>
        protected void SubscribeInternal()
        {
            SubscribeForIdentContainerAttributes();
            SubscribeForIdentContainerLinkChanges();
            SubscribeForPartChanges(); 
        }

        /// <summary>
        /// Listens for undo of attribute changes on objects of the IdentContainerData type,
        /// starting with the skip flag cleared.
        /// </summary>
        private void SubscribeForIdentContainerAttributes()
        {
            const ModelChangeTypes changeTypes = ModelChangeTypes.CoreObjectAttributesChanged;

            m_IdentContainerAttributeChangedSubscription.NID =
                m_OFNotificationService.SubscribeNotification(NotificationType.OnUndo,
                                                              changeTypes,
                                                              IdentContainerData.TypeId,
                                                              OnUndoContainerAttributesChanged);
            m_IdentContainerAttributeChangedSubscription.AlreadyHandled = false;
        }

        private void SubscribeForIdentContainerLinkChanges()
        {
            // Link additions and removals on ident containers are routed to
            // OnUndoExternalLinkChanged.
            const ModelChangeTypes changeTypes = ModelChangeTypes.LinkAdded
                                                 | ModelChangeTypes.LinkRemoved;

            m_IdentContainerLinkChangesUndoSubscription.NID =
                m_OFNotificationService.SubscribeNotification(NotificationType.OnUndo,
                                                              changeTypes,
                                                              IdentContainerData.TypeId,
                                                              OnUndoExternalLinkChanged);
            m_IdentContainerLinkChangesUndoSubscription.AlreadyHandled = false;
        }

        private void SubscribeForPartChanges()
        {
            // The part subscription combines attribute changes, link additions and removals, and
            // attribute value changes on IdentPartData objects, so a single callback sees all of
            // these part edits.
            const ModelChangeTypes changeTypes = ModelChangeTypes.CoreObjectAttributesChanged
                                                 | ModelChangeTypes.LinkAdded
                                                 | ModelChangeTypes.LinkRemoved
                                                 | ModelChangeTypes.AttributeValueChanged;
            m_ChangedPartsUndoSubscription.NID =
                m_OFNotificationService.SubscribeNotification(NotificationType.OnUndo,
                                                              changeTypes,
                                                              IdentPartData.TypeId,
                                                              OnUndoPartsChanged);
            m_ChangedPartsUndoSubscription.AlreadyHandled = false;
        }

        /// <summary>
        /// Removes the container's entry by id alone, whichever instance is passed. It returns
        /// early when no local manager is registered, and otherwise tears down the service
        /// subscriptions if no subscriber of either kind remains.
        /// </summary>
        public void Unsubscribe(ILocalUndoNotificationManager localNotificationManager)
        {
            if (!HasLocalSubscriptions)
            {
                return;
            }

            if (m_Subscriptions.ContainsKey(localNotificationManager.IdentContainerId))
            {
                m_Subscriptions.Remove(localNotificationManager.IdentContainerId);
            }

            UnsubscribeNotifications();
        }

        /// <summary>
        /// Tears down only when both registries are empty and resets the service, context and
        /// IsSubscribed, so the next Subscribe registers afresh with that subscriber's context.
        /// </summary>
        private void UnsubscribeNotifications()
        {
            if (!HasSubscriptions)
            {
                UnsubscribeInternal();
                m_OFNotificationService = null;
                IsSubscribed = false;
                m_Context = null;
            }
        }

        /// <summary>
        /// Same as the local overload, for global handlers keyed by Id.
        /// </summary>
        public void Unsubscribe(IGlobalUndoNotificationHandler globalUndoNotificationHandler)
        {
            if (!HasGlobalSubscriptions)
            {
                return;
            }

            if (m_GlobalSubscriptions.ContainsKey(globalUndoNotificationHandler.Id))
            {
                m_GlobalSubscriptions.Remove(globalUndoNotificationHandler.Id);
            }

            UnsubscribeNotifications();
        }

        /// <summary>
        /// Requires m_OFNotificationService, which is set only while IsSubscribed is true; the
        /// stored ids are passed to the service before each record is reset.
        /// </summary>
        protected void UnsubscribeInternal()
        {
            m_OFNotificationService.UnsubscribeNotification(m_IdentContainerAttributeChangedSubscription.NID);
            m_OFNotificationService.UnsubscribeNotification(m_IdentContainerLinkChangesUndoSubscription.NID);
            m_OFNotificationService.UnsubscribeNotification(m_ChangedPartsUndoSubscription.NID);
            m_IdentContainerAttributeChangedSubscription.ResetSubscription();
            m_IdentContainerLinkChangesUndoSubscription.ResetSubscription();
            m_ChangedPartsUndoSubscription.ResetSubscription();
        }

        /// <summary>
        /// Local managers keyed by ident container id and global handlers keyed by Id; while either
        /// holds an entry, the service subscriptions stay registered.
        /// </summary>
        protected readonly PEDictionary<ObjectId, ILocalUndoNotificationManager> m_Subscriptions;
        protected readonly PEDictionary<Guid, IGlobalUndoNotificationHandler> m_GlobalSubscriptions;
        protected INotificationService m_OFNotificationService;
        /// <summary>
        /// One record per service subscription, holding its notification id and the AlreadyHandled
        /// flag used for interlacing.
        /// </summary>
        protected ObjectFrameSubscription m_IdentContainerAttributeChangedSubscription;
        protected ObjectFrameSubscription m_ChangedPartsUndoSubscription;
        protected ObjectFrameSubscription m_IdentContainerLinkChangesUndoSubscription;
        protected ICoreContext m_Context;
    }
}
