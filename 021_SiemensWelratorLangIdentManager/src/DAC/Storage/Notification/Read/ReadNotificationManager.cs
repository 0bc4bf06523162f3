/*
 * Keeps four ObjectFrame change subscriptions on an ident container and calls the supplied read
 * event handler whenever one of them reports a change. The subscriptions cover idents or parts
 * being linked or unlinked, attribute changes on the linked idents, changes on the linked parts,
 * and attribute changes on the container itself. Each notification handler passes the changes to
 * OnRead, which sorts them into created, deleted and changed idents, parts and container
 * attributes, raises the event once, and then re-subscribes ident or part watching when new ones
 * were created. One model change can reach several subscriptions, so the handler that runs first
 * sets m_AlreadyHandled flags for the others, and each of them then swallows its next call once.
 * Subscribe must run before any notification can arrive; Unsubscribe drops everything and nulls
 * the service, after which both calls throw ObjectDisposedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.PlcLanguages.Utilities;
using Idents = Siemens.Welrator.Lang.Model.Idents;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Notification.Read
{
    // =====================================================================
    /// <summary>
    /// IReadNotificationManager implementation
    ///  - Manages subscriptions for notification (from OFNotificationService)
    ///      * for ReadNotification
    ///  - sends an event, if subscription conditions where fulfilled
    /// </summary>
    internal sealed class ReadNotificationManager : IReadNotificationManager
    {
        // --------------------------------------------------------------------
        #region Construction
        // --------------------------------------------------------------------

        // --------------------------------------------------------------------
        /// <summary>
        /// Initializes a new instance of the <see cref="ReadNotificationManager"/> class.
        /// </summary>
        // --------------------------------------------------------------------
        public ReadNotificationManager(INotificationService ofNotificationService, Action readEventHandler, ICoreObject contextObject, ICoreObject identContainer)
        {
            // The service reference also acts as the disposed marker, since CheckDisposed tests it
            // for null and Unsubscribe clears it.
            m_ObjectFrameNotificationService = ofNotificationService ?? throw new ArgumentNullException("ofNotificationService");
            m_ReadEventHandler = readEventHandler ?? throw new ArgumentNullException("readEventHandler");

            // Only the context of contextObject is kept, so it is checked explicitly before its
            // Context property is read.
            if (contextObject == null)
            {
                throw new ArgumentNullException("contextObject");
            }
            m_IdentContainer = identContainer ?? throw new ArgumentNullException("identContainer");
            // This context is used to resolve changed ident ids in ExtractChangedIdents, while
            // changed part ids are resolved through the container's own context.
            m_ObjectFrameContext = contextObject.Context;

            // Both dictionaries are keyed by ReadSubscriptionKeys: the first holds the live
            // notification id per subscription, the second the one-shot "skip next call" flag that
            // lets one handler suppress the others.
            m_ObjectFrameSubscriptions = new PEDictionary<ReadSubscriptionKeys, NotificationId>();
            m_AlreadyHandled = new PEDictionary<ReadSubscriptionKeys, bool>();
        }
        #endregion

        // --------------------------------------------------------------------
        #region IReadNotificationManager implementation
        // --------------------------------------------------------------------

        // --------------------------------------------------------------------
        /// <see cref="IReadNotificationManager.Subscribe"/>
        // --------------------------------------------------------------------
        void IReadNotificationManager.Subscribe()
        {
            // Explicit interface members forward to private methods, so the subscribe logic can
            // also be called internally, as OnRead does for re-subscription.
            Subscribe();
        }

        // --------------------------------------------------------------------
		/// <see cref="IReadNotificationManager.Unsubscribe"/>
        // --------------------------------------------------------------------
        void IReadNotificationManager.Unsubscribe()
        {
            Unsubscribe();
        }
        #endregion

        // --------------------------------------------------------------------
        #region Private functions

		// --------------------------------------------------------------------
		/// <summary>
		/// Checks, if the manager is already disposed.
		/// </summary>
		// --------------------------------------------------------------------
        private void CheckDisposed()
		{
			// A null service means Unsubscribe has already run; both Subscribe and Unsubscribe
			// check this first.
			if (m_ObjectFrameNotificationService == null)
			{
				throw new ObjectDisposedException("ReadNotificationManager");
			}
		}

        // --------------------------------------------------------------------
        /// <summary>
        /// Manages subscriptions for ReadNotification
        /// </summary>
        // --------------------------------------------------------------------
        private void Subscribe()
        {
            // Each of the four helpers first removes any subscription already stored under its
            // key, so calling Subscribe again replaces the subscriptions instead of stacking
            // duplicates.
            CheckDisposed();

            // The ident-changed subscription is created only if the container currently has
            // idents; the other three are always created.
            Subscribe_ReadEvents_ForChanged_Idents();
            Subscribe_ReadEvents_ForCreatedDeleted_IdentsOrParts();
            Subscribe_ReadEvents_ForChanged_Parts();
            SubscribeForIdentContainerAttributes();
        }
        
        // --------------------------------------------------------------------
        /// <summary>
        /// Unsubscribes all object frame notification services.
        /// </summary>
        // --------------------------------------------------------------------
        private void Unsubscribe()
        {
            CheckDisposed();

            // Every stored notification id is released at the service before the map is cleared,
            // so no handler stays registered after disposal.
            foreach (NotificationId notificationSubscription in m_ObjectFrameSubscriptions.Values)
            {
                m_ObjectFrameNotificationService.UnsubscribeNotification(notificationSubscription);
            }
            m_ObjectFrameSubscriptions.Clear();

            // The linked-object collections are fetched lazily by the subscribe helpers; they are
            // disposed and dropped here together with the subscriptions that watch them.
            if (m_IdentCollection != null)
            {
                m_IdentCollection.Dispose();
                m_IdentCollection = null;
            }

            if (m_PartCollection != null)
            {
                m_PartCollection.Dispose();
                m_PartCollection = null;
            }

            // From here on CheckDisposed throws, so a second Unsubscribe or a later Subscribe
            // fails with ObjectDisposedException.
            m_ObjectFrameNotificationService = null;
        }

        // --------------------------------------------------------------------
        /// <summary>
        /// Subscribe for a change of model
        ///     - Creation/deletion of an (or multiple) ident(s) in an ident container
        ///     - Creation/deletion of an (or multiple) part(s) in an ident container
        /// 
        /// This creation/deletion must be publish via m_ReadEventHandler.
        /// </summary>
        // --------------------------------------------------------------------
        private void Subscribe_ReadEvents_ForCreatedDeleted_IdentsOrParts()
        {
            // Delete all subscriptions
            if (m_ObjectFrameSubscriptions.ContainsKey(ReadSubscriptionKeys.OnReadIdentOrPartCreatedDeleted))
            {
                // On re-subscription the old id is released and the suppression flag reset to
                // false, discarding any pending skip for this subscription.
                m_ObjectFrameNotificationService.UnsubscribeNotification(m_ObjectFrameSubscriptions[ReadSubscriptionKeys.OnReadIdentOrPartCreatedDeleted]);
                m_ObjectFrameSubscriptions.Remove(ReadSubscriptionKeys.OnReadIdentOrPartCreatedDeleted);
                m_AlreadyHandled[ReadSubscriptionKeys.OnReadIdentOrPartCreatedDeleted] = false;
            }
            else
            {
                // On the first subscription no flag entry exists yet, so it is created here with
                // false.
                m_AlreadyHandled.Add(ReadSubscriptionKeys.OnReadIdentOrPartCreatedDeleted, false);
            }

            // Subscribe again
            NotificationId customNotif = m_ObjectFrameNotificationService.SubscribeNotification(
                                            NotificationType.ObjectChanged,
                                                (ModelChangeTypes.RelationTargetAdded | ModelChangeTypes.RelationTargetRemoved),
                                                m_IdentContainer,
                                                OnRead_IdentOrPart_CreatedDeleted);

            // The id is stored so the extraction methods can ask the notification which changes
            // belong to this subscription.
            m_ObjectFrameSubscriptions.Add(ReadSubscriptionKeys.OnReadIdentOrPartCreatedDeleted, customNotif);
        }


        // --------------------------------------------------------------------
        /// <summary>
        /// Subscribe for a change of model
        ///     - Attribute change of an ident in an ident container
        /// 
        /// This change must be publish via m_ReadEventHandler.
        /// </summary>
        // --------------------------------------------------------------------
        private void Subscribe_ReadEvents_ForChanged_Idents()
        {
            // Unlike the other helpers, this one carries the old suppression flag over to the new
            // subscription, so a skip set by an earlier handler survives when OnRead re-subscribes
            // after idents were created.
            bool wasHandled = false;
            // Delete all subscriptions, store state
            if (m_ObjectFrameSubscriptions.ContainsKey(ReadSubscriptionKeys.OnReadIdentChanged))
            {
                m_ObjectFrameNotificationService.UnsubscribeNotification(m_ObjectFrameSubscriptions[ReadSubscriptionKeys.OnReadIdentChanged]);
                m_ObjectFrameSubscriptions.Remove(ReadSubscriptionKeys.OnReadIdentChanged);
                wasHandled = m_AlreadyHandled[ReadSubscriptionKeys.OnReadIdentChanged];
                m_AlreadyHandled.Remove(ReadSubscriptionKeys.OnReadIdentChanged);
            }

            // Subscribe again
            if (m_IdentCollection == null)
            {
                // The ident collection is fetched only once and reused by later re-subscriptions
                // until Unsubscribe disposes it.
                m_IdentCollection = m_IdentContainer.GetLinkedObjects(Idents.IdentContainerData.IdentCoreObjects.Id);
            }

            // With an empty container no subscription and no flag entry are stored for this key.
            // Example: a container with 0 idents gets none here; when an ident is later created,
            // OnRead sees it in CreatedIdents and calls this method again, which then finds Count
            // 1 and subscribes.
            if (m_IdentCollection.Count > 0)
            {
                // Only ValueSet is watched on the idents, so this subscription reports attribute
                // values being set on existing idents.
                NotificationId customNotif = m_ObjectFrameNotificationService.SubscribeNotification(
                                                NotificationType.ObjectChanged,
                                                    ModelChangeTypes.ValueSet,
                                                    m_IdentCollection,
                                                    OnRead_Ident_Changed);

                // The notification id and the carried-over flag are stored together, keeping both
                // dictionaries in step for this key.
                m_ObjectFrameSubscriptions.Add(ReadSubscriptionKeys.OnReadIdentChanged, customNotif);
                m_AlreadyHandled.Add(ReadSubscriptionKeys.OnReadIdentChanged, wasHandled);
            }
        }

        // --------------------------------------------------------------------
        /// <summary>
        /// Subscribe for a change of model
        ///     - Attribute change of a part in an ident container
        /// 
        /// This change must be publish via m_ReadEventHandler.
        /// </summary>
        // --------------------------------------------------------------------
        private void Subscribe_ReadEvents_ForChanged_Parts()
        {
            // Delete all subscriptions
            if (m_ObjectFrameSubscriptions.ContainsKey(ReadSubscriptionKeys.OnReadPartChanged))
            {
                // The old part subscription is released and its flag removed; it is re-added as
                // false below, so a pending skip for parts is discarded.
                m_ObjectFrameNotificationService.UnsubscribeNotification(m_ObjectFrameSubscriptions[ReadSubscriptionKeys.OnReadPartChanged]);
                m_ObjectFrameSubscriptions.Remove(ReadSubscriptionKeys.OnReadPartChanged);
                m_AlreadyHandled.Remove(ReadSubscriptionKeys.OnReadPartChanged);
            }

            // Subscribe again
            if (m_PartCollection == null)
            {
                // Get Parent Folder for OF Notification (IdentContainerData.IdentParts)
                m_PartCollection = m_IdentContainer.GetLinkedObjects(Idents.IdentContainerData.IdentParts);
            }

            // The parts are watched for value sets, user modifications and relation changes, and
            // this subscription is made even when the collection is empty.
            NotificationId customNotif_PartChanged = m_ObjectFrameNotificationService.SubscribeNotification(
                                                        NotificationType.ObjectChanged,
                                                            ModelChangeTypes.ValueSet |
                                                            ModelChangeTypes.UserModified |
                                                            ModelChangeTypes.RelationTargetAdded |
                                                            ModelChangeTypes.RelationTargetRemoved,
                            m_PartCollection,
                                                            OnRead_Part_Changed);

            // Because this key and the created/deleted key are always stored by Subscribe, the
            // extraction methods index them directly without a presence check.
            m_ObjectFrameSubscriptions.Add(ReadSubscriptionKeys.OnReadPartChanged, customNotif_PartChanged);
            m_AlreadyHandled.Add(ReadSubscriptionKeys.OnReadPartChanged, false);
        }


        // --------------------------------------------------------------------
        /// <summary>
        /// Subscribe for a change of model
        ///     - Attribute change of an ident container
        /// 
        /// This change must be publish via m_ReadEventHandler.
        /// </summary>
        // --------------------------------------------------------------------
        private void SubscribeForIdentContainerAttributes()
        {
            // Delete all subscriptions
            if (m_ObjectFrameSubscriptions.ContainsKey(ReadSubscriptionKeys.OnReadIdentContainerAttributesChanged))
            {
                // Re-subscribing the container attributes likewise releases the old id and drops
                // its flag before subscribing again.
                m_ObjectFrameNotificationService.UnsubscribeNotification(m_ObjectFrameSubscriptions[ReadSubscriptionKeys.OnReadIdentContainerAttributesChanged]);
                m_ObjectFrameSubscriptions.Remove(ReadSubscriptionKeys.OnReadIdentContainerAttributesChanged);
                m_AlreadyHandled.Remove(ReadSubscriptionKeys.OnReadIdentContainerAttributesChanged);
            }

            // Subscribe again
            NotificationId customNotif = m_ObjectFrameNotificationService.SubscribeNotification(
                                            NotificationType.ObjectChanged,
                                                ModelChangeTypes.ValueSet,
                                                m_IdentContainer,
                                                OnRead_IdentContainer_AttributesChanged);                                                                  

            // ValueSet on the container object alone means DetermineChangesForIdentContainer sees
            // at most this single object in the changes.
            m_ObjectFrameSubscriptions.Add(ReadSubscriptionKeys.OnReadIdentContainerAttributesChanged, customNotif);
            m_AlreadyHandled.Add(ReadSubscriptionKeys.OnReadIdentContainerAttributesChanged, false);
        }

        // --------------------------------------------------------------------
        /// <summary>
        /// OF Notification handler, if a creation/deletion of an (or multiple) ident(s) OR part(s) happened
        /// </summary>
        /// <param name="notificationType">Notification type</param>
        /// <param name="modelChangeTypes">DCO change types</param>
        /// <param name="modelChanges">Concrete changes in the model</param>
        // --------------------------------------------------------------------
        private void OnRead_IdentOrPart_CreatedDeleted(NotificationType notificationType,
                                                        ModelChangeTypes modelChangeTypes,
                                                        IModelChanges modelChanges)
        {
            // Calls that arrive when no subscription is stored for this key are ignored, for
            // example after Unsubscribe has cleared the map.
            if (!m_ObjectFrameSubscriptions.ContainsKey(ReadSubscriptionKeys.OnReadIdentOrPartCreatedDeleted))
            {
                // no subscription -> exit
                return;
            }

            // A set flag means another handler already raised the event for this same model
            // change; the call is swallowed and the flag reset, so only the next call is skipped.
            if (m_AlreadyHandled[ReadSubscriptionKeys.OnReadIdentOrPartCreatedDeleted])
            {
                m_AlreadyHandled[ReadSubscriptionKeys.OnReadIdentOrPartCreatedDeleted] = false;
                return;
            }

            // OnRead raises the read event, so every notification that gets past the two guards
            // produces exactly one event.
            OverallReadChanges readChanges = OnRead(modelChanges);

            // Remove events with the same cause. If the current notification is called.
            if (readChanges.ReadChangesOfIdentCoreObjects.HasChangedIdents)
            {
                // Marks the other subscriptions that will see this same change. Example: one
                // change links a new ident and sets a container attribute; this handler runs,
                // raises the event and sets the container flag, and when the container handler
                // fires for the same change it returns early and clears the flag.
                m_AlreadyHandled[ReadSubscriptionKeys.OnReadIdentChanged] = true;
            }
            if (readChanges.ReadChangesOfParts.HasChangedParts)
            {
                m_AlreadyHandled[ReadSubscriptionKeys.OnReadPartChanged] = true;
            }
            if (readChanges.ReadChangesOfIdentContainer.HasChanges)
            {
                m_AlreadyHandled[ReadSubscriptionKeys.OnReadIdentContainerAttributesChanged] = true;
            }
        }

        // --------------------------------------------------------------------
        /// <summary>
        /// OF Notification handler, if a change of an ident happened
        /// </summary>
        /// <param name="notificationType">Notification type</param>
        /// <param name="modelChangeTypes">DCO change types</param>
        /// <param name="modelChanges">Concrete changes in the model</param>
        // --------------------------------------------------------------------
        private void OnRead_Ident_Changed(NotificationType notificationType, 
                                            ModelChangeTypes modelChangeTypes,
                                            IModelChanges modelChanges)
        {
            // Same guard as the other handlers: without a stored ident-changed subscription the
            // call is ignored.
            if (!m_ObjectFrameSubscriptions.ContainsKey(ReadSubscriptionKeys.OnReadIdentChanged))
            {
                // no subscription -> exit
                return;
            }

            // Skipped once when a created/deleted, part or container handler already reported this
            // change.
            if (m_AlreadyHandled[ReadSubscriptionKeys.OnReadIdentChanged])
            {
                m_AlreadyHandled[ReadSubscriptionKeys.OnReadIdentChanged] = false;
                return;
            }

            // Raises the event and collects the changes seen by all four subscriptions, not only
            // the ident attribute changes.
            OverallReadChanges readChanges = OnRead(modelChanges);

            // Remove events with the same cause. If the current notification is called.
            if (readChanges.ReadChangesOfIdentCoreObjects.HasCreatedOrDeletedIdents ||
                readChanges.ReadChangesOfParts.HasCreatedOrDeletedParts)
            {
                // The created/deleted subscription is flagged if this change also linked or
                // unlinked idents or parts.
                m_AlreadyHandled[ReadSubscriptionKeys.OnReadIdentOrPartCreatedDeleted] = true;
            }
            if (readChanges.ReadChangesOfParts.HasChangedParts)
            {
                // Part and container flags are set for the same reason, so each subscription that
                // sees the shared change skips it once.
                m_AlreadyHandled[ReadSubscriptionKeys.OnReadPartChanged] = true;
            }
            if (readChanges.ReadChangesOfIdentContainer.HasChanges)
            {
                m_AlreadyHandled[ReadSubscriptionKeys.OnReadIdentContainerAttributesChanged] = true;
            }
        }

        // --------------------------------------------------------------------
        /// <summary>
        /// OF Notification handler, if a change of a part happened
        /// </summary>
        /// <param name="notificationType">Notification type</param>
        /// <param name="modelChangeTypes">DCO change types</param>
        /// <param name="modelChanges">Concrete changes in the model</param>
        // --------------------------------------------------------------------
        private void OnRead_Part_Changed(NotificationType notificationType,
                                            ModelChangeTypes modelChangeTypes,
                                            IModelChanges modelChanges)
        {
            // Ignored when the part subscription is not stored.
            if (!m_ObjectFrameSubscriptions.ContainsKey(ReadSubscriptionKeys.OnReadPartChanged))
            {
                // no subscription -> exit
                return;
            }

            // Skipped once when another handler already raised the event for this change.
            if (m_AlreadyHandled[ReadSubscriptionKeys.OnReadPartChanged])
            {
                m_AlreadyHandled[ReadSubscriptionKeys.OnReadPartChanged] = false;
                return;
            }

            // The part handler marks the other three subscriptions in the same way as the other
            // handlers do.
            OverallReadChanges readChanges = OnRead(modelChanges);

            // Remove events with the same cause. If the current notification is called.
            if (readChanges.ReadChangesOfIdentCoreObjects.HasCreatedOrDeletedIdents ||
                readChanges.ReadChangesOfParts.HasCreatedOrDeletedParts)
            {
                // A part notification can itself carry relation changes, since the part
                // subscription also watches RelationTargetAdded and RelationTargetRemoved.
                m_AlreadyHandled[ReadSubscriptionKeys.OnReadIdentOrPartCreatedDeleted] = true;
            }
            if (readChanges.ReadChangesOfIdentCoreObjects.HasChangedIdents)
            {
                // Ident and container flags follow the same rule: set only when the collected
                // changes show that subscription also saw something.
                m_AlreadyHandled[ReadSubscriptionKeys.OnReadIdentChanged] = true;
            }
            if (readChanges.ReadChangesOfIdentContainer.HasChanges)
            {
                m_AlreadyHandled[ReadSubscriptionKeys.OnReadIdentContainerAttributesChanged] = true;
            }
        }

        // --------------------------------------------------------------------
        /// <summary>
        /// OF Notification handler, if a change of the attributes of the ident container happened
        /// </summary>
        /// <param name="notificationType">Notification type</param>
        /// <param name="modelChangeTypes">DCO change types</param>
        /// <param name="modelChanges">Concrete changes in the model</param>
        // --------------------------------------------------------------------
        private void OnRead_IdentContainer_AttributesChanged(NotificationType notificationType,
                                               ModelChangeTypes modelChangeTypes,
                                                IModelChanges modelChanges)
        {
            // Ignored when the container attribute subscription is not stored.
            if (!m_ObjectFrameSubscriptions.ContainsKey(ReadSubscriptionKeys.OnReadIdentContainerAttributesChanged))
            {
                // no subscription -> exit
                return;
            }

            // Skipped once when another handler already reported this change.
            if (m_AlreadyHandled[ReadSubscriptionKeys.OnReadIdentContainerAttributesChanged])
            {
                m_AlreadyHandled[ReadSubscriptionKeys.OnReadIdentContainerAttributesChanged] = false;
                return;
            }

            // The container handler checks the other three subscriptions and flags each one that
            // also saw the change.
            OverallReadChanges readChanges = OnRead(modelChanges);

            // Remove events with the same cause. If the current notification is called.
            if (readChanges.ReadChangesOfIdentCoreObjects.HasChangedIdents)
            {
                // Flags the ident subscription so its notification for this same change does not
                // raise a second event.
                m_AlreadyHandled[ReadSubscriptionKeys.OnReadIdentChanged] = true;
            }
            if (readChanges.ReadChangesOfParts.HasChangedParts)
            {
                m_AlreadyHandled[ReadSubscriptionKeys.OnReadPartChanged] = true;
            }
            // Creation or deletion of either idents or parts maps to the single created/deleted
            // subscription.
            if (readChanges.ReadChangesOfIdentCoreObjects.HasCreatedOrDeletedIdents ||
                readChanges.ReadChangesOfParts.HasCreatedOrDeletedParts)
            {
                m_AlreadyHandled[ReadSubscriptionKeys.OnReadIdentOrPartCreatedDeleted] = true;
            }
        }

        // --------------------------------------------------------------------
        /// <summary>
        /// Collects the changes of a notification and raises the read event
        /// </summary>
        /// <param name="modelChanges">Concrete changes in the model</param>
        // --------------------------------------------------------------------
        private OverallReadChanges OnRead(IModelChanges modelChanges)
        {          
            // Get Ident data
            ReadChangesIdentCoreObjects readChangesIdent = DetermineChangesForIdents(modelChanges);

            // Get Part data
            ReadChangesParts readChangesParts = DetermineChangesForParts(modelChanges);

            // Get IdentContainer data
            ReadChangesIdentContainer readChangesIdentContainer = DetermineChangesForIdentContainer(modelChanges);

            // The three change sets are bundled so the calling handler can decide which other
            // subscriptions to flag; the read event is raised right after this.
            OverallReadChanges readChanges = new OverallReadChanges(readChangesIdent, readChangesParts, readChangesIdentContainer);

            // Send event
            m_ReadEventHandler();

            // due to reordering is created ident always last (after remove reorder operandfields),
            // therefore subscription will activate Subscribe_ReadEvents_ForIdents after all changes (to have subscription fulfilled)

            if (readChangesIdent.CreatedIdents.Any())
            {
                // A newly created ident is not in the watched set yet, so the ident-changed
                // subscription is rebuilt after the event is raised; the helper keeps its pending
                // skip flag.
                Subscribe_ReadEvents_ForChanged_Idents();
            }

            if (readChangesParts.CreatedParts.Any())
            {
                // Created parts are handled the same way; here the part subscription is rebuilt
                // and its skip flag reset to false.
                Subscribe_ReadEvents_ForChanged_Parts();
            }

            // The handler only reads flags from the result; the event itself has already been
            // raised.
            return readChanges;
        }
        #endregion

        #region Extract Changes

        // --------------------------------------------------------------------
        /// <summary>
        /// Extract changes of parts
        /// </summary>
        /// <param name="modelChanges">Concrete changes in the model</param>
        // --------------------------------------------------------------------
        private ReadChangesParts DetermineChangesForParts(IModelChanges modelChanges)
        {
            // -------------------------------
            // Changes at parts
            List<ICoreObject> changedParts = new List<ICoreObject>();

            // Ids that no longer resolve in the context, for example deleted in the same change,
            // are skipped.
            foreach (ObjectId changedPart in modelChanges.GetChangedObjects(m_ObjectFrameSubscriptions[ReadSubscriptionKeys.OnReadPartChanged]).ToList())
            {
                // Part ids are resolved in the container's context, and ids that no longer resolve
                // are skipped rather than added as null.
                ICoreObject changedObject = m_IdentContainer.Context.LookupInstance(changedPart);
                if (changedObject == null)
                {
                    continue;
                }
                // Only parts that resolved are reported as changed.
                changedParts.Add(changedObject);
            }

            // -------------------------------
            // Created parts
            IList<ICoreObject> createdParts = OFNotificationServiceUtilities.GetLinkAddDeleteObjects(m_ObjectFrameSubscriptions[ReadSubscriptionKeys.OnReadIdentOrPartCreatedDeleted],
                                                                       ModelChangeTypes.RelationTargetAdded,
                                                                       modelChanges,
                                                                       Idents.IdentPartData.FullName,
                                                                       Idents.IdentContainerData.IdentParts.Id);
            // -------------------------------
            // Deleted parts
            IList<ICoreObject> deletedParts = OFNotificationServiceUtilities.GetLinkAddDeleteObjects(m_ObjectFrameSubscriptions[ReadSubscriptionKeys.OnReadIdentOrPartCreatedDeleted],
                                                                       ModelChangeTypes.RelationTargetRemoved,
                                                                       modelChanges,
                                                                       Idents.IdentPartData.FullName,
                                                                       Idents.IdentContainerData.IdentParts.Id);

            // Created and deleted parts are filtered from the created/deleted subscription by the
            // part type name and the IdentParts relation, so ident links in the same notification
            // are not counted as parts.
            return new ReadChangesParts(createdParts, deletedParts, changedParts);
        }

        // --------------------------------------------------------------------
        /// <summary>
        /// Extract changes of idents
        /// </summary>
        /// <param name="modelChanges">Concrete changes in the model</param>
        // --------------------------------------------------------------------
        private ReadChangesIdentCoreObjects DetermineChangesForIdents(IModelChanges modelChanges)
        {
            // -------------------------------
            // Created idents
            IList<ICoreObject> createdIdents = OFNotificationServiceUtilities.GetLinkAddDeleteObjects(m_ObjectFrameSubscriptions[ReadSubscriptionKeys.OnReadIdentOrPartCreatedDeleted],
                                                       ModelChangeTypes.RelationTargetAdded,
                                                       modelChanges,
                                                       Idents.IdentBaseData.FullName,
                                                       Idents.IdentContainerData.IdentCoreObjects.Id);
            // -------------------------------
            // Deleted idents
            IList<ICoreObject> deletedIdents = OFNotificationServiceUtilities.GetLinkAddDeleteObjects(m_ObjectFrameSubscriptions[ReadSubscriptionKeys.OnReadIdentOrPartCreatedDeleted],
                                                       ModelChangeTypes.RelationTargetRemoved,
                                                       modelChanges,
                                                       Idents.IdentBaseData.FullName,
                                                       Idents.IdentContainerData.IdentCoreObjects.Id);
            // -------------------------------
            // Changed idents
            IDictionary<ICoreObject, IList<IAttributeChange>> changedIdents = ExtractChangedIdents(modelChanges);

            // Created and deleted idents are filtered from the same created/deleted subscription
            // by the ident base type and the IdentCoreObjects relation, while changed idents come
            // from the separate ident-changed subscription.
            return new ReadChangesIdentCoreObjects(createdIdents, deletedIdents, changedIdents);
        }

        // --------------------------------------------------------------------
        /// <summary>
        /// Extract changes of ident container
        /// </summary>
        /// <param name="modelChanges">Concrete changes in the model</param>
        // --------------------------------------------------------------------
        private ReadChangesIdentContainer DetermineChangesForIdentContainer(IModelChanges modelChanges)
        {
            // The container subscription watches only the container, so this list is either empty
            // or holds that one object.
            List<ObjectId> changedObjects = modelChanges.GetChangedObjects(m_ObjectFrameSubscriptions[ReadSubscriptionKeys.OnReadIdentContainerAttributesChanged]).ToList();
            if (changedObjects.Count == 0)
            {
                // No container change in this notification gives an empty attribute name list.
                return new ReadChangesIdentContainer(Enumerable.Empty<string>());
            }

            // Only the first entry is read, which is the container itself given the single-object
            // subscription.
            ObjectId changedObject = changedObjects.First();
            // Only attribute names are kept; the old and new values are not passed on.
            return new ReadChangesIdentContainer(modelChanges.GetObjectChanges(changedObject).GetChangedAttributes().Select(a => a.AttributeName));
        }

        // --------------------------------------------------------------------
        /// <summary>
        /// Extract changes of idents
        /// </summary>
        /// <param name="modelChanges">Concrete changes in the model</param>
        // --------------------------------------------------------------------
        private IDictionary<ICoreObject, IList<IAttributeChange>> ExtractChangedIdents(IModelChanges modelChanges)
        {
            // Returns an empty dictionary when the ident-changed subscription was never made, for
            // example while the container had no idents, because that key is then missing from the
            // map.
            PEDictionary<ICoreObject, IList<IAttributeChange>> changedIdents = new PEDictionary<ICoreObject, IList<IAttributeChange>>();
            if (!m_ObjectFrameSubscriptions.ContainsKey(ReadSubscriptionKeys.OnReadIdentChanged))
            {
                // no subscription
                return changedIdents;
            }
            foreach (ObjectId objId in modelChanges.GetChangedObjects(m_ObjectFrameSubscriptions[ReadSubscriptionKeys.OnReadIdentChanged]).ToPEList())
            {
                // Ident ids are resolved through the context taken from the constructor's
                // contextObject; ids that no longer resolve are skipped.
                ICoreObject changedObject = m_ObjectFrameContext.LookupInstance(objId);
                if (changedObject == null)
                {
                    continue;
                }
                List<IAttributeChange> changedAttrs = modelChanges.GetObjectChanges(objId).GetChangedAttributes().ToList();
                // Idents whose change entry lists no changed attribute are left out, so every key
                // in the result has at least one attribute change.
                if (changedAttrs.Count > 0)
                {
                    changedIdents.Add(changedObject, changedAttrs);
                }
            }

            return changedIdents;
        }

        #endregion

        #region Fields
        /// <summary>
        /// Not readonly because Unsubscribe sets it to null to mark the manager as disposed.
        /// </summary>
        private INotificationService m_ObjectFrameNotificationService;
        /// <summary>
        /// Called once for each notification that is not suppressed.
        /// </summary>
        private readonly Action m_ReadEventHandler;
        /// <summary>
        /// Source of the watched idents and parts and the object watched for link and attribute
        /// changes.
        /// </summary>
        private readonly ICoreObject m_IdentContainer;
        /// <summary>
        /// Context of the constructor's contextObject, used to resolve changed ident ids.
        /// </summary>
        private readonly ICoreContext m_ObjectFrameContext;
        /// <summary>
        /// Holds at most four entries, one per ReadSubscriptionKeys value used here; the
        /// ident-changed entry is present only while the container has idents.
        /// </summary>
        private readonly IDictionary<ReadSubscriptionKeys, NotificationId> m_ObjectFrameSubscriptions;
        /// <summary>
        /// One-shot skip flags; a handler that finds its flag true resets it to false and returns
        /// without raising the event.
        /// </summary>
        private readonly IDictionary<ReadSubscriptionKeys, bool> m_AlreadyHandled;
        /// <summary>
        /// Lazily fetched idents linked through IdentCoreObjects, disposed and nulled by
        /// Unsubscribe.
        /// </summary>
        private ICoreObjectCollection m_IdentCollection;
        /// <summary>
        /// Lazily fetched objects linked through IdentParts, watched by the part subscription and
        /// disposed by Unsubscribe.
        /// </summary>
        private ICoreObjectCollection m_PartCollection;
        #endregion
    }
}
