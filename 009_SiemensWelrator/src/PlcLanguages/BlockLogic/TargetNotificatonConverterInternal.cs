using System;
using System.Collections.Generic;

using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.BlockHandling.Core;
using Siemens.Welrator.Lang.BlockHandling.TIA.Internal;
using Siemens.Welrator.PlcLanguages.BlockLogic.Notifications;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	/// <summary>
	/// data block target object --> block converter.
	/// E.g.: Does not send notifications when DatablockData::Name is changed
	/// </summary>
	internal class TargetNotificatonConverterInternal : IecplObjectBaseConverterInternal
	{
		public static int TargetToBlockRelationId
		{
			get { return BaseTargetData.SWObjectsBelongingToMe.Id; }
		}

		public static int InverseTargetRelationId
		{
			get { return BaseTargetData.InRelations.InverseTarget.Id; }
		}

		private TargetNotificatonConverterInternal(
			bool notifyCreation,
			bool notifyDeletion,
			ModelTypeDescriptor modelTypeDescriptor,
			IDictionary<int,RelationDescriptor> relationDescriptors,
			IDictionary<int, IList<string>> subscriptionProperties,
			IecplObjectAttributeSetConverter attributeSetConverter,
			Action<IObjectChanges<IIECPLObject>> notificationHandler)
			: base(
				notifyCreation,
				notifyDeletion,
				modelTypeDescriptor,
				relationDescriptors,
				subscriptionProperties,
				attributeSetConverter,
				notificationHandler)
		{
			// nop
		}

		/// <summary>
		/// Creates SoftwareObjectConvertorEx instance for block
		/// </summary>
		public static TargetNotificatonConverterInternal Create(
			IMetaInfo metaInfo,
			IecplNotificationDescriptor descriptor,
			IecplObjectAttributeSetConverter attributeSetConverter,
			Action<IObjectChanges<IIECPLObject>> notificationHandler)
		{
			// Keyed by observed relation id, so the Main and InstanceOrInterface branches must use
			// different relation ids or Add throws.
			Dictionary<int,RelationDescriptor> relationDescriptors = new Dictionary<int, RelationDescriptor>();
			var multipleTypeDescriptors = attributeSetConverter.PrimaryObjectTypes;

			var watchCreations = descriptor.NotifyCreation;
			var watchDeletions = descriptor.NotifyDeletion;
			// The nested converter gets a copy of the descriptor, so it cannot change the caller's
			// descriptor.
			var clonedDescriptor = IecplNotificationDescriptor.Create(descriptor);

			IecplObjectNotificationConverterInternal conv = IecplObjectNotificationConverterInternal.Create(
				metaInfo,
				clonedDescriptor,
				attributeSetConverter,
				notificationHandler);

			CoreObjectInstanceTypes cot = descriptor.CoreObjectInstanceType;
			// The Main flag watches the target's own block relation. Both flags may be set, in
			// which case both relations are registered.
			if ((cot & CoreObjectInstanceTypes.Main) > 0)
			{
				RelationDescriptor rel1 = new RelationDescriptor(
					TargetToBlockRelationId,
					true,
					watchCreations,
					watchDeletions,
					false,
					conv,
					multipleTypeDescriptors,
					GetLinkedObjectsFlags.AllowSelect);

				relationDescriptors.Add(rel1.ObservedRelation, rel1);
			}
			// Instance or interface targets are also watched through the inverse target relation.
			// Only this branch gives the converter a DataBlockData type descriptor.
			if ((cot & CoreObjectInstanceTypes.InstanceOrInterface) > 0)
			{
				RelationDescriptor rel2 = new RelationDescriptor(
					InverseTargetRelationId,
					true,
					watchCreations,
					watchDeletions,
					true,
					conv,
					multipleTypeDescriptors,
					GetLinkedObjectsFlags.AllowSelect);

				relationDescriptors.Add(rel2.ObservedRelation, rel2);

				// With DataBlockData as the type id, a subscription that notifies creation
				// qualifies for the data block creation watch in
				// CollectionSubscriptionNode.TryAddTypeSubscription.
				var instanceTypes = new ModelTypeDescriptor(NullConverter.Instance, DataBlockData.TypeId, attributeSetConverter.PrimaryObjectTypes);

				return new TargetNotificatonConverterInternal(
					watchCreations,
					watchDeletions,
					instanceTypes,
					relationDescriptors,
					new Dictionary<int, IList<string>>(),
					attributeSetConverter,
					notificationHandler);
			}

			// Main only, or no flag set: there is no model type descriptor, so creation type
			// watching never applies. With no flag set, the relation map stays empty.
			return new TargetNotificatonConverterInternal(
				watchCreations,
				watchDeletions,
				(ModelTypeDescriptor)null,
				relationDescriptors,
				new Dictionary<int, IList<string>>(),
				attributeSetConverter,
				notificationHandler);
		}

		public override void ProcessLinkChange(
			IecplObjectChanges iecplObjectChanges,
			ICoreObject changedObject,
			ILinkChange linkChange)
		{
			ProcessTargetLinkChange(iecplObjectChanges, linkChange);
		}

		/// <summary>
		/// Target property changes are ignored on purpose, so a rename such as DatablockData::Name
		/// yields no notification.
		/// </summary>
		public override void ProcessPropertyChange(
			IecplObjectChanges iecplObjectChanges,
			ICoreObject changedObject,
			ISafeAttributeChange attributeChange)
		{
		}

		public override void ProcessCreation(IecplObjectChanges iecplObjectChanges, ICoreObject createdObject)
		{
			// Objects with no IECPL counterpart are not reported.
			IIECPLObject iecplObject = IecplConverter.GetIecplObject(createdObject);
			if (iecplObject == null)
				return;

			// A creation is dropped when it has no target or the target lies in the library
			// environment.
			var target = createdObject.GetLinkedObject(SWObjectData.Target);
			if (target == null || IecplUtilities.IsInsideLibaryEnvironment(target))
			    return;
			//Problem: creating a new block may not only create objects for a new block, but for an old
			//         block too!
			//-> during move of sources, the old block (acting as resource) notifies a creation of this new blocks
			//   -> new block sends artificial notification for the new block, even if it's not created yet, expecting a "creation" event
			//-> for tref re-compiling this new block needs access to the source, which has not been loaded yet
			//   -> it crashes
			//Solution: Send out notifications only for created objects if they are TREFs or they are already "created completely"

			if (target.IsTRef || target.IsCreated)
			{
				iecplObjectChanges.AddObjectCreation(createdObject);
			}
		}

		public override void ProcessDeletion(IecplObjectChanges iecplObjectChanges, ICoreObject deletedObject)
		{
		}
	}
}
