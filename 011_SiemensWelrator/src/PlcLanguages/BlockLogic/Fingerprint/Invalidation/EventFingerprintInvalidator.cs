/*
 * Invalidates the "Event" fingerprint of blocks whenever their event data changes, using three
 * local model change subscriptions: attribute changes and object creation on the event data types
 * reported by AllDerivedTypes, and out-link changes on code blocks. Startup drops any existing
 * subscriptions before creating new ones, and Shutdown drops them; each handler returns at once if
 * its subscription is no longer active. Attribute and creation changes go through
 * InvalidateFingerprint, which resolves the event data's parent or handlers. Link changes either
 * invalidate the code block itself or pass the link destination on.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.ObjectFrame.Utilities;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.SharedServices;
using FeatureToggles = Siemens.Welrator.Lang.SharedServices.FeatureToggles;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Fingerprints.Invalidation;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

#nullable enable

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.Invalidation
{
	/// <summary>
	/// Invalidate the fingerprint for event-blocks
	/// </summary>
	internal class EventFingerprintInvalidator : IFingerprintInvalidator
	{
		/// <summary>
		/// Static and shared by every instance; each invalidation in this class uses this one id.
		/// </summary>
		private static readonly FingerprintId m_EventFingerprintId = new FingerprintId("Event");
		private readonly IFingerprintInvalidatorInfrastructure invalidatorInfrastructure;
		/// <summary>
		/// Each subscription field is checked by its handler through IsSubscriptionActive, and its
		/// NotificationID picks that subscription's changed objects out of the model changes.
		/// </summary>
		private NotificationSubscriptionData m_NotificationSubscriptionForAttributeChanges;
		private NotificationSubscriptionData m_NotificationSubscriptionForLinkChanged;
		private NotificationSubscriptionData m_NotificationSubscriptionObjectCreated;

		/// <summary>
		/// A list of all attributes where to invalidate the fingerprint when they are changed.
		/// </summary>
		private static readonly IEnumerable<string> s_ICoreAttributesOfInterest =
			new List<string>()
			{
				"PhaseShift",
				"CyclicTime",
				"Priority",
				"TaskGroupName",
				"Threshold",
				"MaxBufferedEvents",
				"EnableInitial",
				"Execution",
				"State",
				"LocalTime",
				"Start",
				"IOsystemNumber",
				"AutomaticMinimum",
				"TCA_Start",
				"SyncBusCycleFactor",
				"SyncBusCycleTime",
				"SyncCycleTime",
				"CyclicCycleTime",
				"DistributedIO",
				"ApplicationCycleTime",
				"TrafoDBNumber",
				"MaximumCycleLoad",
				"ExecutedOnCore",
				"CamExecutedOnCore",
				"DistributeRealTimeCalculation"
			};

		internal EventFingerprintInvalidator(IFingerprintInvalidatorInfrastructure invalidatorInfrastructure)
		{
			// A null infrastructure is rejected here, so later calls can use it without checks.
			if (invalidatorInfrastructure == null)
			{
				throw new ArgumentNullException("invalidatorInfrastructure", "The parameter must not be NULL!");
			}

			this.invalidatorInfrastructure = invalidatorInfrastructure;
		}

		void IFingerprintInvalidator.Startup()
		{
			// If the infrastructure has no notification service, nothing is subscribed and no
			// fingerprint is ever invalidated.
			this.InitializeFromNotificationService(this.invalidatorInfrastructure.NotificationService);
		}

		void IFingerprintInvalidator.Shutdown()
		{
			this.Unsubscribe();
		}

		private void InitializeFromNotificationService(INotificationService notificationService)
		{
			// Dropping old subscriptions first keeps a repeated Startup from registering every
			// handler twice.
			this.Unsubscribe();

			if (notificationService != null)
			{
				// A CoreContext is needed to get the corresponding object type infos, which are needed for the notifications!
				ICoreContext context = this.invalidatorInfrastructure.CoreContext;

				// If the event data type is unknown, the type id list is empty, and the two
				// subscriptions that use it are created with no types.
				IObjectTypeInfo? eventDataObjectType = context.Meta.GetObjectType(OrganizationBlockEventData.TypeId);
				ReadOnlyCollection<TypeId> derivedTypeIds = eventDataObjectType
					?.AllDerivedTypes
					.Cast<IObjectTypeInfo>()
					.Select(a => a.Id)
					.ToList()
					.AsReadOnly() ?? new List<TypeId>().AsReadOnly();

				this.m_NotificationSubscriptionForAttributeChanges = new NotificationSubscriptionData(notificationService, notificationService.SubscribeNotification(
						NotificationType.LocalModelChanged,
						ModelChangeTypes.AttributesChanged,
						derivedTypeIds,
						this.NotificationHandlerForAttributeChanges));

				this.m_NotificationSubscriptionObjectCreated = new NotificationSubscriptionData(notificationService, notificationService.SubscribeNotification(
					NotificationType.LocalModelChanged,
					ModelChangeTypes.ObjectsCreated,
					derivedTypeIds,
					this.NotificationHandlerForCreatedObject));

				// This subscription watches code blocks rather than event data, because the
				// handled-event link is an out-link of the block.
				this.m_NotificationSubscriptionForLinkChanged = new NotificationSubscriptionData(notificationService, notificationService.SubscribeNotification(
					NotificationType.LocalModelChanged,
					ModelChangeTypes.OutLinkChanged,
					CodeBlockData.TypeId,
					this.NotificationHandlerForLinkChanges));
			}
		}

		/// <summary>
		/// For each changed object, the first attribute found in the interest list causes a single
		/// invalidation, and the scan then stops; for example, with changes {Comment, Priority,
		/// CyclicTime}, Comment is skipped, Priority invalidates, and CyclicTime is never checked.
		/// </summary>
		private void NotificationHandlerForAttributeChanges(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
		{
			if (!this.m_NotificationSubscriptionForAttributeChanges.IsSubscriptionActive)
			{
				return;
			}

			IEnumerable<ObjectId> changedObjectIds = modelChanges.GetChangedObjects(this.m_NotificationSubscriptionForAttributeChanges.NotificationID);
			foreach (ObjectId changedObjectId in changedObjectIds)
			{
				IEnumerable<IAttributeChange> changedAttributes = modelChanges.GetObjectChanges(changedObjectId).GetChangedAttributes();
				foreach (IAttributeChange attribute in changedAttributes)
				{
					// This test has to come before the interest-list lookup because TaskGroupName
					// is also in that list.
					if (attribute.AttributeName == "TaskGroupName"
						&& !FeatureToggles.FeatureMultiCore.IsFeatureEnabled())
					{
						// setting task group name is not supported without feature toggle of multi core, so skip this object.
						break;
					}

					// A linear, case-sensitive search through the 25 names.
					if (!s_ICoreAttributesOfInterest.Contains(attribute.AttributeName))
					{
						continue;
					}
					InvalidateFingerprint(changedObjectId);
					break;
				}
			}
		}

		/// <summary>
		/// Handles every created object of a notification.
		/// </summary>
		private void NotificationHandlerForCreatedObject(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
		{
			if (!this.m_NotificationSubscriptionObjectCreated.IsSubscriptionActive)
			{
				return;
			}

			// Created event data is invalidated without any attribute filter.
			IEnumerable<ObjectId> changedObjectIds = modelChanges.GetChangedObjects(this.m_NotificationSubscriptionObjectCreated.NotificationID);
			foreach (ObjectId changedObjectId in changedObjectIds)
			{
				ICoreObject iCore = this.invalidatorInfrastructure.CoreObjectFromObjectID(changedObjectId);
				InvalidateFingerprint(changedObjectId);

				continue;
			}
		}

		private void NotificationHandlerForLinkChanges(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
		{
			if (!this.m_NotificationSubscriptionForLinkChanged.IsSubscriptionActive)
			{
				return;
			}

			IEnumerable<ObjectId> changedObjectIds = modelChanges.GetChangedObjects(this.m_NotificationSubscriptionForLinkChanged.NotificationID);
			foreach (ObjectId changedObjectId in changedObjectIds)
			{
				IEnumerable<ILinkChange> changedLinks = modelChanges.GetObjectChanges(changedObjectId).GetChangedLinks();
				IObjectChanges changedObject = modelChanges.GetObjectChanges(changedObjectId);
				// Objects whose change did not touch links are skipped.
				if (!changedObject.IsLinksChanged)
				{
					continue;
				}
				// Only handled-event links whose destination has IsTRef false are considered.
				IEnumerable<ILinkChange> addOrRemoveEventLink = changedObject.GetChangedLinks().Where(a => a.Relation.Id == ControllerEventHandlerData.HandledEvent.Id && !a.LinkDestination.IsTRef);
				foreach (ILinkChange link in addOrRemoveEventLink)
				{
					// On removal, the code block whose link changed is invalidated directly. On
					// addition, the linked event data goes through InvalidateFingerprint, which
					// finds the affected blocks from the event data.
					if (link.IsRemoved)
					{
						// if a link is removed the fingerprint must be invalidated for the eventData object itself
						IFingerprintContainer? defFingerprintContainer =
							this.invalidatorInfrastructure.CoreObjectFromObjectID(changedObjectId)?.GetService<IFingerprintContainer>();
						// If the object cannot be resolved or has no fingerprint container,
						// nothing happens.
						defFingerprintContainer?.InvalidateFingerprint(m_EventFingerprintId);
					}
					else
					{
						this.InvalidateFingerprint(link.LinkDestination.Id);
					}
				}
			}
		}

		/// <summary>
		/// Resolves which blocks own the event data's fingerprint: the parent, when that parent is
		/// a code block, or otherwise every handler linked from the event data.
		/// </summary>
		private void InvalidateFingerprint(ObjectId changedEventDataId)
		{
			ICoreObject iCore = this.invalidatorInfrastructure.CoreObjectFromObjectID(changedEventDataId);
			IFingerprintContainer? eventFingerprintContainer;
			ICoreObjectCollection task = iCore.GetLinkedObjects(OrganizationBlockEventData.Parent);
			// Event data with no parent has no block to invalidate.
			if (task.Count == 0)
			{
				return;
			}

			// if OB1, OB100, or any other standard cyclic task, then the Parent is a CodeBlock

			if (task[0].IsTypeOf(CodeBlockData.FullName))
			{
				// Only the first parent is examined, both for the type test and for the
				// invalidation.
				eventFingerprintContainer = task[0].GetService<IFingerprintContainer>();
				eventFingerprintContainer?.InvalidateFingerprint(m_EventFingerprintId);
			}
			else // the parent of event data is tasks (switch case etc.) and the handler is OB/FB block
			{
				// If there are no handlers, the loop does nothing and no fingerprint is touched.
				ICoreObjectCollection eventHandlers = iCore.GetLinkedObjects(ControllerEventData.Handler);
				foreach (ICoreObject eventHandler in eventHandlers)
				{
					eventFingerprintContainer = eventHandler.GetService<IFingerprintContainer>();
					eventFingerprintContainer?.InvalidateFingerprint(m_EventFingerprintId);
				}
			}
		}

		/// <summary>
		/// Each subscription is checked on its own. The result of Unsubscribe is stored back, so
		/// later notifications see an inactive subscription and the handlers return early.
		/// </summary>
		private void Unsubscribe()
		{
			if (this.m_NotificationSubscriptionForAttributeChanges.IsSubscriptionActive)
			{
				this.m_NotificationSubscriptionForAttributeChanges = this.m_NotificationSubscriptionForAttributeChanges.Unsubscribe();
			}

			if (this.m_NotificationSubscriptionObjectCreated.IsSubscriptionActive)
			{
				this.m_NotificationSubscriptionObjectCreated = this.m_NotificationSubscriptionObjectCreated.Unsubscribe();
			}

			if (this.m_NotificationSubscriptionForLinkChanged.IsSubscriptionActive)
			{
				this.m_NotificationSubscriptionForLinkChanged = this.m_NotificationSubscriptionForLinkChanged.Unsubscribe();
			}
		}
	}
}
