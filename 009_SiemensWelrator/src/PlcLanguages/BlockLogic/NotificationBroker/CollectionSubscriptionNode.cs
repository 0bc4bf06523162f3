/*
 * Keeps a set of core objects from a derived collection under observation and turns model
 * notifications about them into calls on its subscriptions. Subscribe takes a snapshot of the
 * collection's object ids and type ids, then registers OnChangeHandler once for each of the Write,
 * UpdateBlock and Read notification types, using those type ids. OnChangeHandler limits changes to
 * the snapshot's object ids and either notifies subscriptions at once or, while suspended, queues
 * some of them. RefreshSubscriptions takes a new snapshot, tells every subscription which objects
 * appeared or vanished, and registers again only if the set of type ids changed. A separate trio
 * of registrations on a fixed list of block types reports creations to subscriptions that asked to
 * hear about new data blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Named.API;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.ObjectFrame.Query;
using Siemens.Welrator.Hwcn.Itf;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Cluster;
using Siemens.Welrator.Platform.Itf;
using Siemens.Welrator.Platform.Model.DeclData.Block;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.NotificationBroker
{
	internal abstract class CollectionSubscriptionNode : SubscriptionNode
	{
		/// <summary>
		/// Registration handles for the observed-object handlers; InvalidId means not registered,
		/// and InitializeSubscription and ReleaseSubscription test it so each registration is made
		/// and undone only once.
		/// </summary>
		private NotificationId m_WriteNotificationId = NotificationId.InvalidId;
		private NotificationId m_UpdBlNotificationId = NotificationId.InvalidId;
		private NotificationId m_ReadNotificationId = NotificationId.InvalidId;

		/// <summary>
		/// Handles for the type-creation registrations, managed only by InitialiseTypeSubscription
		/// and ReleaseTypeSubscription, so refreshing the observed collection leaves them
		/// untouched.
		/// </summary>
		private NotificationId m_WriteTypeNotificationId = NotificationId.InvalidId;
		private NotificationId m_UpdBlTypeNotificationId = NotificationId.InvalidId;
		private NotificationId m_ReadTypeNotificationId = NotificationId.InvalidId;
		/// <summary>
		/// Once set, the handlers and RefreshSubscriptions return early and Subscribe throws.
		/// </summary>
		private bool m_Disposed;

		/// <summary>
		/// Flags sent with every observed-object registration; Created is not among them, and the
		/// type registrations request Created together with Updated.
		/// </summary>
		private const ModelChangeTypes s_ChangesOfInterest = ModelChangeTypes.Updated |
															 ModelChangeTypes.LinkAdded |
															 ModelChangeTypes.LinkRemoved |
															 ModelChangeTypes.PropertyChanged;

		/// <summary>
		/// Reference count per valid type info over all added subscriptions: AddTypeInfos
		/// increments it, and RemoveTypeInfos decrements it and drops the entry at zero.
		/// </summary>
		private readonly Dictionary<IObjectTypeInfo, int> m_TypeInfos;
		/// <summary>
		/// Snapshot of the collection's ids; null until InitializeCollection runs or after
		/// ReleaseCollection, and replaced by UpdateDerivedSubscriptions.
		/// </summary>
		private ObservedIdsHolder m_ObservedObjects;
		/// <summary>
		/// Built lazily and disposed and cleared whenever the set of type infos changes, so the
		/// next access builds it again with the current types.
		/// </summary>
		private ICoreObjectCollection m_ObservedCollection;

		/// <summary>
		/// The returned collection is owned by this node, which disposes it in
		/// ResetObservedCollection.
		/// </summary>
		protected abstract ICoreObjectCollection CreateObservedCollection();

		protected CollectionSubscriptionNode(
			CoreObjectNotificationBroker broker,
			ISubscriptionToken subscriptionToken,
			INotificationService notificationService,
			bool suspended)
			: base(broker, subscriptionToken, notificationService, suspended)
		{
			m_TypeInfos = new Dictionary<IObjectTypeInfo, int>();
			TypeCreatedSubscriptions = new List<Subscription>();
		}

		/// <summary>
		/// Repeated calls do nothing; base.Dispose runs in finally so the base is disposed even if
		/// disposing the collection throws.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (m_Disposed)
			{
				return;
			}
			try
			{
				ResetObservedCollection();
				m_Disposed = true;
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		/// <summary>
		/// Only when the type id set differs are the registrations torn down and rebuilt, because
		/// the registrations are keyed by type ids and not by object ids.
		/// </summary>
		public override void RefreshSubscriptions()
		{
			if (m_Disposed)
			{
				return;
			}
			if (UpdateDerivedSubscriptions())
			{
				// Release comes first because InitializeSubscription skips any handle that is
				// still valid, so otherwise the old type list would stay registered.
				ReleaseSubscription();
				InitializeSubscription();
			}
		}

		/// <summary>
		/// Order matters: InitializeSubscription reads the snapshot that InitializeCollection fills
		/// in.
		/// </summary>
		protected override void Subscribe()
		{
			if (m_Disposed)
			{
				throw new ObjectDisposedException(GetType().FullName);
			}

			InitializeCollection();
			InitializeSubscription();
		}

		/// <summary>
		/// Reading this may build the snapshot; it returns the ids as a new array, or an empty
		/// array when there is no snapshot.
		/// </summary>
		public override IEnumerable<ObjectId> ObservedObjectIds
		{
			get
			{
				InitializeCollection();
				return m_ObservedObjects != null
						   ? m_ObservedObjects.ObjectIds.ToArray()
						   : new ObjectId[0];
			}
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder(base.ToString());
			sb.Append(" Disposed: " + m_Disposed);
			return sb.ToString();
		}

		/// <summary>
		/// The registrations are removed and the snapshot cleared so the next Subscribe builds it
		/// again; the collection itself is disposed only by Dispose or a type-info change.
		/// </summary>
		protected override void Unsubscribe()
		{
			ReleaseSubscription();
			ReleaseCollection();
		}

		/// <summary>
		/// Created on first use and cached until ResetObservedCollection clears it.
		/// </summary>
		private ICoreObjectCollection ObservedCollection
		{    
			get { return m_ObservedCollection ?? (m_ObservedCollection = CreateObservedCollection()); }
		}

		private void ResetObservedCollection()
		{
			if (m_ObservedCollection != null)
			{
				m_ObservedCollection.Dispose();
			}
			m_ObservedCollection = null;
		}

		/// <summary>
		/// Walks the collection by index, skipping null entries and objects whose id is
		/// ObjectId.Null, and records each kept object's id and type id; e.g. three entries of
		/// which one is null yield two object ids.
		/// </summary>
		protected ObservedIdsHolder GetObservedIds()
		{
			int count = ObservedCollection.Count;
			ObservedIdsHolder result = new ObservedIdsHolder(count);
			for (int i = 0; i < count; ++i)
			{
				ICoreObject coreObject = ObservedCollection[i];
				if (coreObject == null)
				{
					continue;
				}
				// The type id is added only together with a non-null object id, so both lists
				// describe the same objects.
				ObjectId objectId = coreObject.Id;
				var typeId = coreObject.GetObjectType().Id;

				if (objectId != ObjectId.Null)
				{
					result.ObjectIds.Add(objectId);
					result.TypeIds.Add(typeId);
				}
			}
			return result;
		}

		#region HandleNotifications

		private void OnChangeHandler(
			NotificationType notificationType,
			ModelChangeTypes modelChangeTypes,
			IModelChanges modelChanges)
		{
			if (m_Disposed)
			{
				return;
			}

			// A notification that arrives after its handle was released maps to InvalidId and is
			// dropped.
			NotificationId notificationId = GetNotificationId(notificationType);
			if (notificationId == NotificationId.InvalidId)
			{
				return;
			}
			// The invalidation handle spans the whole loop, so every change produced from this
			// notification shares it.
			using (InvalidationHandle invalidationHandle = new InvalidationHandle(true))
			{
				// The snapshot's object ids restrict the changes to observed objects, since the
				// registration covers every object of the observed types.
				foreach (ICoreObjectChange coreObjectChange in CoreObjectChange.ToCoreObjectChanges(
					Broker.CoreContext,
					invalidationHandle,
					notificationType,
					modelChanges,
					notificationId, m_ObservedObjects.ObjectIds))
				{
					// Relation subscriptions learn about link changes before the suspension check,
					// so this happens whether the node is suspended or not.
					if (coreObjectChange.IsLinksChanged && RelationSubscriptions.Count > 0)
					{
						UpdateLinkChanges(coreObjectChange, RelationSubscriptions);
					}

					// While suspended, only Write notifications with link changes are kept for
					// later; other Write changes are not queued at all.
					if (IsSuspended)
					{
						if (notificationType == NotificationType.Write)
						{
							if (coreObjectChange.IsLinksChanged && RelationSubscriptions.Count > 0)
							{
								// Data provider subscriptions are still notified now, and only the
								// others wait in SuspendedSubscriptions.
								if (IgnoreDeclarationDataProviderSuspension)
								{
									var subscriptionsToNotify = GetSubscriptionsToNotify(coreObjectChange);
									IEnumerable <Subscription> subscriptionsDataProvider;
									IEnumerable<Subscription> subscriptionsNotDataProvider;
									subscriptionsDataProvider = ExtractDataProviderSubscriptions(subscriptionsToNotify, out subscriptionsNotDataProvider);
									NotifySubscriptions(subscriptionsDataProvider);
									SuspendedSubscriptions.AddRange(subscriptionsNotDataProvider);
								}
								else
								{
									SuspendedSubscriptions.AddRange(GetSubscriptionsToNotify(coreObjectChange));
								}
							}
						}
						else
						{
							// Resume() was called by another subscription. So resume this one too,
							// otherwise it will be suspended incorrectly in the next step of Resume() 
							//
							Resume(false);
						}
					}
					else
					{
						// Data provider subscriptions are notified before the rest, so they
						// receive the change first.
						var subscriptionsToNotify = GetSubscriptionsToNotify(coreObjectChange);
						IEnumerable<Subscription> subscriptionsDataProvider;
						IEnumerable<Subscription> subscriptionsNotDataProvider;
						subscriptionsDataProvider = ExtractDataProviderSubscriptions(subscriptionsToNotify, out subscriptionsNotDataProvider);
						NotifySubscriptions(subscriptionsDataProvider);
						NotifySubscriptions(subscriptionsNotDataProvider);
					}
				}
			}
		}


		#endregion HandleNotifications

		#region Subscribe Unsubscribe

		/// <summary>
		/// An existing snapshot is kept, so later changes to the collection reach the snapshot only
		/// through UpdateDerivedSubscriptions.
		/// </summary>
		protected void InitializeCollection()
		{
			if (m_ObservedObjects == null)
			{
				m_ObservedObjects = GetObservedIds();
			}
		}

		/// <summary>
		/// With the snapshot cleared, the next InitializeCollection or ObservedObjectIds read
		/// builds it again.
		/// </summary>
		protected void ReleaseCollection()
		{
			m_ObservedObjects = null;
		}

		/// <summary>
		/// Nothing is registered when there is no snapshot or it has no type ids, e.g. an empty
		/// collection; the handles stay InvalidId until a refresh finds types and registers.
		/// </summary>
		protected void InitializeSubscription()
		{
			if (m_ObservedObjects == null || m_ObservedObjects.TypeIds.Count <= 0)
			{
				return;
			}

			// Each notification type gets its own registration with the same flags, type ids and
			// handler, and a handle that is already valid is left as it is.
			if (m_WriteNotificationId == NotificationId.InvalidId)
			{
				m_WriteNotificationId = NotificationService.SubscribeNotification(
					NotificationType.Write,
					s_ChangesOfInterest,
					m_ObservedObjects.TypeIds,
					OnChangeHandler);
			}
			if (m_UpdBlNotificationId == NotificationId.InvalidId)
			{
				m_UpdBlNotificationId = NotificationService.SubscribeNotification(
					NotificationType.UpdateBlock,
					s_ChangesOfInterest,
					m_ObservedObjects.TypeIds,
					OnChangeHandler);
			}
			if (m_ReadNotificationId == NotificationId.InvalidId)
			{
				m_ReadNotificationId = NotificationService.SubscribeNotification(
					NotificationType.Read,
					s_ChangesOfInterest,
					m_ObservedObjects.TypeIds,
					OnChangeHandler);
			}
		}

		/// <summary>
		/// Each handle goes back to InvalidId, so a later InitializeSubscription registers again
		/// and late notifications are ignored.
		/// </summary>
		protected void ReleaseSubscription()
		{
			if (m_WriteNotificationId != NotificationId.InvalidId)
			{
				NotificationService.UnsubscribeNotification(m_WriteNotificationId);
				m_WriteNotificationId = NotificationId.InvalidId;
			}
			if (m_UpdBlNotificationId != NotificationId.InvalidId)
			{
				NotificationService.UnsubscribeNotification(m_UpdBlNotificationId);
				m_UpdBlNotificationId = NotificationId.InvalidId;
			}
			if (m_ReadNotificationId != NotificationId.InvalidId)
			{
				NotificationService.UnsubscribeNotification(m_ReadNotificationId);
				m_ReadNotificationId = NotificationId.InvalidId;
			}
		}
		#endregion Subscribe Unsubscribe

		/// <summary>
		/// Updates the subscriptions when linked objects of 'linkOwner'
		/// have been created/removed through a link change.
		/// </summary>
		private bool UpdateDerivedSubscriptions()
		{
			// Compares the current snapshot with a new one: e.g. old {A, B} and new {B, C} calls
			// ObjectCreatedViaLinkChange for C and ObjectDeletedViaLinkChange for A on every
			// subscription, and B gets nothing.
			ObservedIdsHolder oldObservedIds = m_ObservedObjects;
			ObservedIdsHolder newObservedIds = GetObservedIds();

			// Notify subscriptions when linkOwners have been created via link change
			foreach (ObjectId newObjectId in newObservedIds.ObjectIds)
			{
				if (!oldObservedIds.ObjectIds.Contains(newObjectId))
				{
					foreach (Subscription subscription in Subscriptions.Values)
					{
						subscription.ObjectCreatedViaLinkChange(
							newObjectId, ShouldSubscriptionBeSuspended(subscription));
					}
				}
			}
			// Notify subscriptions when linkOwners have been deleted via link change
			foreach (ObjectId oldObjectId in oldObservedIds.ObjectIds)
			{
				if (!newObservedIds.ObjectIds.Contains(oldObjectId))
				{
					foreach (Subscription subscription in Subscriptions.Values)
					{
						subscription.ObjectDeletedViaLinkChange(oldObjectId);
					}
				}
			}
			// The new snapshot replaces the old one whether or not the type set changed.
			m_ObservedObjects = newObservedIds;

			// Has the quantity of TypeInfos been changed?
			return !newObservedIds.TypeIds.SetEquals(oldObservedIds.TypeIds);
		}

		/// <summary>
		/// Maps a notification type to the handle of its observed-object registration; any other
		/// type throws.
		/// </summary>
		private NotificationId GetNotificationId(NotificationType notificationType)
		{
			switch (notificationType)
			{
				case NotificationType.Write:
					return m_WriteNotificationId;
				case NotificationType.UpdateBlock:
					return m_UpdBlNotificationId;
				case NotificationType.Read:
					return m_ReadNotificationId;
				default:
					throw new ArgumentOutOfRangeException("notificationType");
			}
		}

		/// <summary>
		/// Counts each valid type per subscription; only a type's first appearance sets
		/// TypeInfosChanged and resets the collection, e.g. two subscriptions sharing a type leave
		/// the count at 2 and reset once.
		/// </summary>
		protected void AddTypeInfos(Subscription subscription)
		{
			if (subscription.ValidTypes == null)
			{
				return;
			}
			foreach (IObjectTypeInfo objectTypeInfo in subscription.ValidTypes)
			{
				if (TypeInfos.ContainsKey(objectTypeInfo))
				{
					++TypeInfos[objectTypeInfo];
				}
				else
				{
					TypeInfos.Add(objectTypeInfo, 1);
					TypeInfosChanged = true;
					ResetObservedCollection();
				}
			}
		}

		/// <summary>
		/// Only types already counted are touched; when a count drops below one the entry is
		/// removed, the flag is set and the collection is reset, so it is built again without that
		/// type.
		/// </summary>
		protected void RemoveTypeInfos(Subscription subscription)
		{
			if (subscription.ValidTypes == null)
			{
				return;
			}
			foreach (IObjectTypeInfo objectTypeInfo in subscription
				.ValidTypes.Where(objectTypeInfo => m_TypeInfos.ContainsKey(objectTypeInfo)))
			{
				--m_TypeInfos[objectTypeInfo];
				if (m_TypeInfos[objectTypeInfo] < 1)
				{
					m_TypeInfos.Remove(objectTypeInfo);
					TypeInfosChanged = true;
					ResetObservedCollection();
				}
			}
		}

		protected Dictionary<IObjectTypeInfo, int> TypeInfos
		{
			get { return m_TypeInfos; }
		}

		// Gets/Sets the modified status of TypeInfos; depending of collection having changed over all nodes
		protected bool TypeInfosChanged
		{ get; set; }

		#region TypeSubscringPositionOrErrorPosition

		/// <summary>
		/// Only subscriptions whose converter describes data blocks and asks for creation notices
		/// are added, each once; repeated registering is harmless because
		/// InitialiseTypeSubscription skips valid handles.
		/// </summary>
		protected void TryAddTypeSubscription(Subscription subscription)
		{
			if ((subscription.Converter.ModelTypeDescriptor != null) &&
				(subscription.Converter.ModelTypeDescriptor.TypeId == DataBlockData.TypeId) &&
				subscription.Converter.NotifyCreation &&
				!TypeCreatedSubscriptions.Contains(subscription))
			{
				TypeCreatedSubscriptions.Add(subscription);
				InitialiseTypeSubscription();
			}
		}

		/// <summary>
		/// Registers for Created and Updated changes on the fixed list from GetTypeIds, whatever
		/// types the observed collection holds.
		/// </summary>
		private void InitialiseTypeSubscription()
		{

			if (m_WriteTypeNotificationId == NotificationId.InvalidId)
			{
				m_WriteTypeNotificationId = NotificationService.SubscribeNotification(
					NotificationType.Write,
					ModelChangeTypes.Created | ModelChangeTypes.Updated,
					GetTypeIds(),
					OnTypeChangeHandler);
			}

			if (m_UpdBlTypeNotificationId == NotificationId.InvalidId)
			{
				m_UpdBlTypeNotificationId = NotificationService.SubscribeNotification(
					NotificationType.UpdateBlock,
					ModelChangeTypes.Created | ModelChangeTypes.Updated,
					GetTypeIds(),
					OnTypeChangeHandler);
			}

			if (m_ReadTypeNotificationId == NotificationId.InvalidId)
			{
				m_ReadTypeNotificationId = NotificationService.SubscribeNotification(
					NotificationType.Read,
					ModelChangeTypes.Created | ModelChangeTypes.Updated,
					GetTypeIds(),
					OnTypeChangeHandler);
			}

		}

		/// <summary>
		/// Notifications carrying only Updated changes return at once; although Updated is
		/// requested at registration, only Created causes any work.
		/// </summary>
		private void OnTypeChangeHandler(
			NotificationType notificationType,
			ModelChangeTypes modelChangeTypes,
			IModelChanges modelChanges)
		{
			if (m_Disposed)
			{
				return;
			}

			// If there are no created's, nobody cares about Update's...
			if (!HasCreated(modelChangeTypes))
			{
				return;
			}

			// InvalidId here means the type registration was released before the notification
			// arrived.
			NotificationId notificationId = GetTypeNotificationId(notificationType);
			if (notificationId == NotificationId.InvalidId)
			{
				return;
			}			

			using (InvalidationHandle invalidationHandle = new InvalidationHandle(true))
			{
				// Unlike OnChangeHandler, no object ids are passed, so changes for any object of
				// the registered types come through.
				IEnumerable<ICoreObjectChange> coreObjectChanges = CoreObjectChange.ToCoreObjectChanges(
					Broker.CoreContext,
					invalidationHandle,
					notificationType,
					modelChanges,
					notificationId);

				// Each matching subscription is notified once, even if several creations were
				// added to its bucket.
				foreach (Subscription subscriptionToNotify in GetSubscriptionsToNotify(notificationType, coreObjectChanges))
				{
					subscriptionToNotify.Notify();
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether the bit is set:
		/// ModelChangeTypes.Created in modelChangeTypes
		/// </summary>
		/// <param name="modelChangeTypes">ModelChangeTypes variable.</param>
		/// <returns><c>true</c> if the ModelChangeTypes.Created flag is set; otherwise, <c>false</c>.</returns>
		private static bool HasCreated(ModelChangeTypes modelChangeTypes)
		{
			return (modelChangeTypes & ModelChangeTypes.Created) > 0;
		}

		#region HandleNotifications

		/// <summary>
		/// Adds each change's core object as a creation to the bucket of every type-created
		/// subscription with the same notification type, and returns those subscriptions without
		/// duplicates; e.g. two changes and one matching subscription give two creations in its
		/// bucket and one entry in the result.
		/// </summary>
		private IEnumerable<Subscription> GetSubscriptionsToNotify(
			NotificationType notificationType,
			IEnumerable<ICoreObjectChange> coreObjectChanges)
		{
			var result = new List<Subscription>();

			foreach (ICoreObjectChange coreObjectChange in coreObjectChanges)
			{
				foreach (Subscription subscription in TypeCreatedSubscriptions.Where(
					subscription => subscription.Notification == notificationType))
				{
					ICoreObject co = coreObjectChange.CoreObject;
					subscription.ChangeBucket.AddCreation(co);
					if (!result.Contains(subscription))
					{
						result.Add(subscription);
					}
				}
			}
			return result;
		}
		#endregion HandleNotifications

		/// <summary>
		/// Maps a notification type to the handle of its type-creation registration; any other type
		/// throws.
		/// </summary>
		private NotificationId GetTypeNotificationId(NotificationType notificationType)
		{
			switch (notificationType)
			{
				case NotificationType.Write:
					return m_WriteTypeNotificationId;
				case NotificationType.UpdateBlock:
					return m_UpdBlTypeNotificationId;
				case NotificationType.Read:
					return m_ReadTypeNotificationId;
				default:
					throw new ArgumentOutOfRangeException("notificationType");
			}
		}

		/// <summary>
		/// The registrations stay while at least one type-created subscription remains; removing
		/// the last one releases them, and removing one that is not in the list does nothing.
		/// </summary>
		protected void TryRemoveTypeSubscription(Subscription subscription)
		{
			if (TypeCreatedSubscriptions.Remove(subscription) && TypeCreatedSubscriptions.Count == 0)
			{
				ReleaseTypeSubscription();
			}
		}

		private void ReleaseTypeSubscription()
		{
			if (m_WriteTypeNotificationId != NotificationId.InvalidId)
			{
				NotificationService.UnsubscribeNotification(m_WriteTypeNotificationId);
				m_WriteTypeNotificationId = NotificationId.InvalidId;
			}
			if (m_UpdBlTypeNotificationId != NotificationId.InvalidId)
			{
				NotificationService.UnsubscribeNotification(m_UpdBlTypeNotificationId);
				m_UpdBlTypeNotificationId = NotificationId.InvalidId;
			}
			if (m_ReadTypeNotificationId != NotificationId.InvalidId)
			{
				NotificationService.UnsubscribeNotification(m_ReadTypeNotificationId);
				m_ReadTypeNotificationId = NotificationId.InvalidId;
			}
		}

		/// <summary>
		/// A new array is built on each call; the same six type ids are used for all three
		/// registrations.
		/// </summary>
		private static TypeId[] GetTypeIds()
		{
			// return all types we could handle
			return new[]{
				DataBlockData.TypeId,
				CodeBlockData.TypeId,
				UserTypeData.TypeId,
				SystemDatatypeData.TypeId,
				FunctionBlockTemplateData.TypeId,
				TechnologicalDataBlockData.TypeId
			};
		}
		#endregion TypeSubscringPositionOrErrorPosition

		/// <summary>
		/// Subscriptions that should hear about created data blocks, filled by
		/// TryAddTypeSubscription and emptied by TryRemoveTypeSubscription.
		/// </summary>
		protected IList<Subscription> TypeCreatedSubscriptions { get; private set; }
	}
}
