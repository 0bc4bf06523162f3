using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic.Notifications;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	// Abstract base class for IecplObject converters. Contains main part of notification creation code.
	internal abstract class IecplConverter : NotificationConverter
	{

		#region Fields
		private readonly IecplObjectAttributeSetConverter m_AttributeSetConverter; 
		#endregion


		protected IecplObjectAttributeSetConverter AttributeSetConverter { get { return m_AttributeSetConverter; } }


		protected IecplConverter(bool notifyCreation, bool notifyDeletion,
								ModelTypeDescriptor modelTypeDescriptor,
								IDictionary<int, RelationDescriptor> relationDescriptors,
								IDictionary<int, IList<string>> subscriptionProperties,
								IecplObjectAttributeSetConverter attributeSetConverter) 
								:base(notifyCreation, notifyDeletion, modelTypeDescriptor, relationDescriptors, subscriptionProperties)
		{
			m_AttributeSetConverter = attributeSetConverter;
		}


		public abstract void ProcessLinkChange(IecplObjectChanges iecplObjectChanges, ICoreObject changedObject, ILinkChange linkChange);
		public abstract void ProcessPropertyChange(IecplObjectChanges iecplObjectChanges, ICoreObject changedObject, ISafeAttributeChange attributeChange);


		#region Symmetric Utilities

		// Converts directly deleted IecplObject
		public virtual void ProcessDeletion(IecplObjectChanges iecplObjectChanges, ICoreObject iecplObject)
		{
			iecplObjectChanges.AddObjectDeletion(iecplObject);
		}


		// Converts directly created IecplObject
		public virtual void ProcessCreation(IecplObjectChanges iecplObjectChanges, ICoreObject iecplObject)
		{
			iecplObjectChanges.AddObjectCreation(iecplObject);
		}
		#endregion


		#region Interface ILinkChangeHandler and Derivates

		// Converts link change of an IIECPLObject (linkChange's relation)
		protected void ProcessIecplLinkChange(IecplObjectChanges iecplObjectChanges, IIECPLObject iecplObject, ILinkChange linkChange)
		{
			// SimpleProperty relations are handled internally and are not notified
			int relationId = linkChange.Relation.Id.Id;

			// Relations listed in RelationsAsProperties (block comment, core comment) are reported
			// as a property change of the owning object, not as a link change; the early return
			// keeps them from also producing attach or detach entries.
			if (AttributeSetConverter.RelationsAsProperties.ContainsKey(relationId))
			{
				IecplProperty property = AttributeSetConverter.RelationsAsProperties[relationId];
				IecplObjectPropertyChange objectPropertyChange = new IecplObjectPropertyChange(iecplObject, property);
				iecplObjectChanges.AddPropertyChange(objectPropertyChange);
				return;
			}

			// IsAdded and IsRemoved are checked independently, so a change flagged as both yields
			// an Attaching and a Detaching entry, in that order.
			if (linkChange.IsAdded)
			{
				IecplLinkChangeDescription linkChangeDescription = new IecplLinkChangeDescription(
					relationId, LinkChangeTypes.Attaching, iecplObject);
				iecplObjectChanges.AddLinkChange(linkChangeDescription, linkChange.LinkDestination);
			}

			if (linkChange.IsRemoved)
			{
				IecplLinkChangeDescription linkChangeDescription = new IecplLinkChangeDescription(
					relationId, LinkChangeTypes.Detaching, iecplObject);
				iecplObjectChanges.AddLinkChange(linkChangeDescription, linkChange.LinkDestination);
			}
		}


		/// <summary>
		/// Every attribute change is reported; attributes the converter does not map arrive as
		/// IecplProperty.Other rather than being dropped.
		/// </summary>
		protected void ProcessIecplPropertyChange(IecplObjectChanges iecplObjectChanges, IIECPLObject iecplObject,
			ISafeAttributeChange safeAttrChange)
		{
			IecplProperty property = AttributeSetConverter.ConvertToProperty(safeAttrChange);
			IecplObjectPropertyChange objectPropertyChange = new IecplObjectPropertyChange(iecplObject, property, safeAttrChange);

			iecplObjectChanges.AddPropertyChange(objectPropertyChange);
		}
		#endregion


		#region Interface ILinkDestinationChangeHandler<TObject> and Derivates

		// Handles link change which was registered through ILinkDestinationChangeHandler<IIECPLObject>
		protected void ProcessTargetLinkChange(IecplObjectChanges iecplObjectChanges, ILinkChange linkChange)
		{
			// Link destination changes become creation or deletion of the destination object, each
			// gated by the NotifyCreation or NotifyDeletion flag given at construction.
			ICoreObject linkDestination = linkChange.LinkDestination;

			// A link change that is neither added nor removed produces nothing.
			if ((!linkChange.IsAdded) && (!linkChange.IsRemoved))
				return;

			if (linkChange.IsAdded && NotifyCreation)
				iecplObjectChanges.AddObjectCreation(linkDestination);

			if (linkChange.IsRemoved && NotifyDeletion)
				iecplObjectChanges.AddObjectDeletion(linkDestination);
		}
		#endregion


		#region Non-Symmetric Utilities

		// NOTE: This should be available via FW (e.g. IIECPLObjectHandles --> .IECPLObject), but currently the overlap between
		//					 IIECPLObject and IECPLBlock is completely non-deriveable
		public static IIECPLObject GetIecplObject(ICoreObject changedObject)
		{
			// Returns null for null input or any object that is not GeneralBlockSourceData, so
			// callers must handle a null result.
			if (changedObject == null || !(changedObject.IsTypeOf(GeneralBlockSourceData.FullName)))
				return null;

			IIECPLObject iecplObject = IecplUtilities.GetIECPLObject(changedObject);
			if (iecplObject != null)
				return iecplObject;

			// Note: IecplObject source data can be deleted before the GBSD is deleted. In this case we follow
			// the object frame status handling to create a NullObject. 
			return NullIecplObject.Create(changedObject);	
		}
		#endregion
	}
}
