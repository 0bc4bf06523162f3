/*
 * Builds a converter for target objects that passes changes on only through the relation from the
 * target to its blocks. Create splits the requested change types: Created and Deleted become flags
 * on the relation descriptor and on this converter, and the remaining flags go to an inner object
 * notification converter used for the objects linked by that relation. The target's own property
 * changes, creations and deletions are ignored, and link changes are handed to
 * ProcessTargetLinkChange.
 */
using System.Collections.Generic;

using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.PlcLanguages.BlockLogic.Notifications;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	/// <summary>
	/// IEC PLC target object --> htias source object  converter.
	/// E.g.: Does not send notifications when IecplTargetData::WriteProtect is changed
	/// </summary>
	internal class TargetNotificatonConverterExternal : IecplObjectBaseConverterExternal
	{
		/// <summary>
		/// Holds the full change types passed to Create, including Created and Deleted, and is used
		/// only by ToString.
		/// </summary>
		private readonly IecplObjectChangeTypes m_ChangeTypes;

		public static int TargetToBlockRelationId
		{
			get { return BaseTargetData.SWObjectsBelongingToMe.Id; }
		}

		private TargetNotificatonConverterExternal(
			bool notifyCreation, 
			bool notifyDeletion,
			IDictionary<int, RelationDescriptor> relationDescriptors,
			IDictionary<int, IList<string>> subscriptionProperties,
			IecplObjectAttributeSetConverter attributeSetConverter,
			IecplObjectNotificationHandler notificationHandler,
			IecplObjectChangeTypes changeTypes)
			: base(
				notifyCreation,
				notifyDeletion,
				relationDescriptors,
				subscriptionProperties,
				attributeSetConverter,
				notificationHandler)
			
		{
			m_ChangeTypes = changeTypes;
		}

		public static TargetNotificatonConverterExternal Create(
			IecplObjectAttributeSetConverter attributeSetConverter,
			IecplObjectChangeTypes changeTypes, 
			IecplObjectNotificationHandler notificationHandler)
		{
			IObjectTypeInfo[] multipleTypeDescriptors = attributeSetConverter.PrimaryObjectTypes;
			Dictionary<int, RelationDescriptor> relationDescriptors = new Dictionary<int, RelationDescriptor>();

			// Each flag is tested with a mask; e.g. if changeTypes holds Created plus one other
			// flag, watchCreations is true, watchDeletions is false, and only the other flag
			// reaches the inner converter.
			var watchCreations = (changeTypes & IecplObjectChangeTypes.Created) == IecplObjectChangeTypes.Created;
			var watchDeletions = (changeTypes & IecplObjectChangeTypes.Deleted) == IecplObjectChangeTypes.Deleted;
			IecplObjectChangeTypes iecplChangTypes = changeTypes & ~(IecplObjectChangeTypes.Created | IecplObjectChangeTypes.Deleted);

			IecplObjectNotificationConverterExternal conv = IecplObjectNotificationConverterExternal.Create(
				attributeSetConverter, 
				iecplChangTypes,
				notificationHandler);

			// A single relation, keyed by its relation id, whose linked objects use the primary
			// object types of the attribute set converter and are fetched with AllowSelect.
			RelationDescriptor rel = new RelationDescriptor(
				TargetToBlockRelationId,
				true,
				watchCreations,
				watchDeletions,
				false,
				conv,
				multipleTypeDescriptors,
				GetLinkedObjectsFlags.AllowSelect);

			relationDescriptors.Add(rel.ObservedRelation, rel);

			// The property map passed here is empty, which matches ProcessPropertyChange doing
			// nothing.
			return new TargetNotificatonConverterExternal(
				watchCreations,
				watchDeletions,
				relationDescriptors,
				new Dictionary<int, IList<string>>(),
				attributeSetConverter,
				notificationHandler,
				changeTypes);
		}

		public int RelationId
		{
			get { return TargetToBlockRelationId; }
		}

		public override string ToString()
		{
			return string.Format("{0} ChangeTypes: {1}", GetType().Name, m_ChangeTypes);
		}

		#region Implementation of IecplObjectBaseConverter

		/// <summary>
		/// The changed object is not used; only the link change is passed on.
		/// </summary>
		public override void ProcessLinkChange(
			IecplObjectChanges iecplObjectChanges, 
			ICoreObject changedObject, 
			ILinkChange linkChange)
		{
			ProcessTargetLinkChange(iecplObjectChanges, linkChange);
		}

		public override void ProcessPropertyChange(
			IecplObjectChanges iecplObjectChanges, 
			ICoreObject changedObject, 
			ISafeAttributeChange attributeChange)
		{
			// no property of our interest here. So do nothing...
		}

		public override void ProcessCreation(IecplObjectChanges iecplObjectChanges, ICoreObject createdObject)
		{
			// NOP. Always handled by block converter...
		}

		public override void ProcessDeletion(IecplObjectChanges iecplObjectChanges, ICoreObject deletedObject)
		{
			// NOP. Always handled by block converter...
		} 

		#endregion
	}
}
