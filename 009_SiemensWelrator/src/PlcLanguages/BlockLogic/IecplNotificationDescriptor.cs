/*
 * Builds, through chained calls that each return the same instance, the set of notifications a
 * subscriber asks for: created and deleted flags, the core object instance type, and lists of
 * property and link descriptions. A new descriptor starts with both flags off and MainInstance,
 * and Create copies one into a fresh instance.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;


namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	internal class IecplNotificationDescriptor : INotificationDescriptor
	{
		#region Properties / Indexer

		public NotificationType NotificationType { get; private set; }
		public IEnumerable<IPropertyDescription> Properties { get { return m_Properties; } }
		public IEnumerable<ILinkChangeDescription> Links { get { return m_Links; } }
		public bool NotifyCreation { get; private set; }
		public bool NotifyDeletion { get; private set; }
		public CoreObjectInstanceTypes CoreObjectInstanceType { get; private set; }

		#endregion


		#region Constructor

		public IecplNotificationDescriptor(NotificationType notificationType)
		{
			NotificationType = notificationType;
			NotifyCreation = false;
			NotifyDeletion = false;
			CoreObjectInstanceType = CoreObjectInstanceTypes.MainInstance;
			m_Properties = new List<IPropertyDescription>();
			m_Links = new List<ILinkChangeDescription>();
		}


		internal static IecplNotificationDescriptor Create(IecplNotificationDescriptor descriptor)
		{
			// The copy gets its own lists, so later Add calls on either descriptor do not show up
			// in the other.
			IecplNotificationDescriptor local = new IecplNotificationDescriptor(descriptor.NotificationType)
			{
				NotifyCreation = descriptor.NotifyCreation,
				NotifyDeletion = descriptor.NotifyDeletion,
				CoreObjectInstanceType = descriptor.CoreObjectInstanceType,
			};
			foreach (ILinkChangeDescription linkDescr in descriptor.Links)
			{
				local.AddLink(linkDescr);
			}
			foreach (IPropertyDescription propertyDescription in descriptor.Properties)
			{
				local.AddProperty(propertyDescription);
			}
			return local;
		}

		#endregion


		#region Public Member

		public INotificationDescriptor AddCreated()
		{
			NotifyCreation = true;
			return this;
		}


		public INotificationDescriptor AddDeleted()
		{
			NotifyDeletion = true;
			return this;
		}


		public INotificationDescriptor SetInstanceType(CoreObjectInstanceTypes instanceType)
		{
			// None is rejected with an ArgumentException, so the instance type stays MainInstance
			// or a value set here.
			if (instanceType == CoreObjectInstanceTypes.None)
				throw new ArgumentException("Parameter not initialised.", "instanceType");

			CoreObjectInstanceType = instanceType;

			return this;
		}


		public INotificationDescriptor AddProperty(IPropertyDescription propertyDescription)
		{
			if (propertyDescription == null)
				throw new ArgumentNullException("propertyDescription");

			// Duplicates are not filtered: the same description added twice appears twice in
			// Properties.
			m_Properties.Add(propertyDescription);

			return this;
		}


		public INotificationDescriptor AddLink(ILinkChangeDescription linkChangeDescription)
		{
			// Null is rejected; like AddProperty, the list keeps insertion order and keeps
			// duplicates.
			if (linkChangeDescription == null)
				throw new ArgumentNullException("linkChangeDescription");

			m_Links.Add(linkChangeDescription);

			return this;
		}
		#endregion


		#region Local Fields
		/// <summary>
		/// Filled only through AddProperty and AddLink, which check for null first.
		/// </summary>
		private readonly IList<IPropertyDescription> m_Properties;
		private readonly IList<ILinkChangeDescription> m_Links;
		#endregion
	}
}
