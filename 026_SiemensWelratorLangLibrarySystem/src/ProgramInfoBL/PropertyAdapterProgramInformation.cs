/*
 * Exposes a single attribute of a program information core object as a bindable property through
 * IPropertyAdapter and IServiceProvider. Only the MaxLoadMemory attribute is handled: it is read
 * from and written to the object's expando attribute set, and any other attribute name reads as
 * null and ignores direct writes. Writes through PropertyValue are refused in a read-only context
 * and otherwise handed to the command processor. While at least one PropertyChanged handler is
 * attached, the adapter holds Updated and Read notification subscriptions on the object and raises
 * the event when that attribute is reported as changed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using DrawingUITypeEditor = System.Drawing.Design.UITypeEditor;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.ProgramInfoBL
{
	#region Using Directives

	#endregion

	internal sealed class PropertyAdapterProgramInformation : IPropertyAdapter, IServiceProvider
	{
		#region Constructors

		/// <summary>
		/// PropertyName is composed from accessPrefix and attributeName; for example, prefix "P"
		/// and name "MaxLoadMemory" give "P.MaxLoadMemory". attributeType drives value conversion
		/// and the converter and editor lookups.
		/// </summary>
		public PropertyAdapterProgramInformation(ICoreObject coreObject, string attributeName, Type attributeType,
			string accessPrefix)
		{
			m_ProgramInfoCoreObject = coreObject;
			m_AttributeName = attributeName;
			m_AttributeType = attributeType;
			m_AccessPrefix = accessPrefix;
		}

		#endregion

		#region Implementation of IPropertyAdapter

		bool IPropertyAdapter.Browsable
		{
			get { return false; }
		}

		bool IPropertyAdapter.Enable
		{
			get { return true; }
		}

		event EventHandler<PropertyAdapterUpdateEventArgs> IPropertyAdapter.PropertyChanged
		{
			add
			{
				// A delegate that is already in the invocation list is not added again, so
				// attaching the same handler twice still raises it only once.
				if (m_PropertyChangedEvent == null || Array.IndexOf(m_PropertyChangedEvent.GetInvocationList(), value) < 0)
				{
					m_PropertyChangedEvent += value;
				}

				INotificationService notificationService =
					((ICoreExtensionNotificationFacade)CoreExtensionFacade.Instance).GetNotificationService(m_ProgramInfoCoreObject);

				if (notificationService != null)
				{
					// InvalidId marks "not subscribed", so repeated adds create each subscription
					// only once; both subscriptions route to the same callback.
					if (m_SubscriptionUpdateId == NotificationId.InvalidId)
					{
						m_SubscriptionUpdateId = notificationService.SubscribeNotification(
							NotificationType.Updated, ModelChangeTypes.AttributesChanged,
							m_ProgramInfoCoreObject, OnProgramInfoChanged);
					}

					if (m_SubscriptionReadId == NotificationId.InvalidId)
					{
						m_SubscriptionReadId = notificationService.SubscribeNotification(
							NotificationType.Read, ModelChangeTypes.AttributesChanged, m_ProgramInfoCoreObject,
							OnProgramInfoChanged);
					}
				}
			}
			remove
			{
				if (m_PropertyChangedEvent != null)
				{
					m_PropertyChangedEvent -= value;
				}

				INotificationService notificationService =
					((ICoreExtensionNotificationFacade)CoreExtensionFacade.Instance).GetNotificationService(m_ProgramInfoCoreObject);

				// Subscriptions are dropped only after the last handler is gone, and the ids are
				// reset so that a later add subscribes again.
				if (notificationService != null && m_PropertyChangedEvent == null)
				{
					if (m_SubscriptionUpdateId != NotificationId.InvalidId)
					{
						notificationService.UnsubscribeNotification(m_SubscriptionUpdateId);
						m_SubscriptionUpdateId = NotificationId.InvalidId;
					}

					if (m_SubscriptionReadId != NotificationId.InvalidId)
					{
						notificationService.UnsubscribeNotification(m_SubscriptionReadId);
						m_SubscriptionReadId = NotificationId.InvalidId;
					}
				}
			}
		}

		string IPropertyAdapter.PropertyName
		{
			get { return string.Format("{0}.{1}", m_AccessPrefix, m_AttributeName); }
		}

		object IPropertyAdapter.PropertyOwner
		{
			get { return m_ProgramInfoCoreObject; }
		}

		Type IPropertyAdapter.PropertyType
		{
			get { return m_AttributeType; }
		}

		object IPropertyAdapter.PropertyValue
		{
			get
			{
				object attributeValue = null;
				switch (m_AttributeName)
				{
					// When the attribute is not stored, the value is reported as -1L rather than
					// null.
					case c_AttributeMaxLoadMemory:
						attributeValue = GetExpandoInformationValue(m_AttributeName);
						if (attributeValue == null)
						{
							attributeValue = -1L;
						}
						break;
				}

				return attributeValue;
			}

			set
			{
				// A read-only context blocks the write before any command is created.
				if (((IPropertyAdapter)this).ReadOnly)
				{
					throw new BlockLogicException(string.Format(
						"Property {0} can't be modified - read only", ((IPropertyAdapter)this).PropertyName));
				}

				// The value is handed to the command processor together with this adapter rather
				// than being stored here.
				ICommandProcessor commandProcessor = m_ProgramInfoCoreObject.GetCommonService<ICommandProcessor>();
				commandProcessor.ExecuteSetPropertyCommand(this, value);
			}
		}

		bool IPropertyAdapter.ReadOnly
		{
			get
			{
				return m_ProgramInfoCoreObject.Context.IsReadOnly;
			}
		}

		/// <summary>
		/// Writes straight to the attribute set without going through a command; attribute names
		/// other than MaxLoadMemory are silently ignored.
		/// </summary>
		void IPropertyAdapter.SetValueWithoutCommand(object value)
		{
			switch (m_AttributeName)
			{
				case c_AttributeMaxLoadMemory:
					SetExpandoInformationValue(m_AttributeName, value);
					break;
			}
		}

		TypeConverter IPropertyAdapter.TypeConverter
		{
			get { return TypeDescriptor.GetConverter(m_AttributeType); }
		}

		object IPropertyAdapter.TypeEditor
		{
			get { return TypeDescriptor.GetEditor(m_AttributeType, typeof (DrawingUITypeEditor)); }
		}

		/// <summary>Queries for a service.</summary>
		/// <returns>A service that is defined by the service type, or null if the service type is not supported.</returns>
		object IServiceProvider.GetService(Type serviceType)
		{
			// Provide IPropertyAdapter.
			if (serviceType == typeof(IPropertyAdapter))
			{
				return this;
			}

			return (null);
		}
		#endregion

		#region Methods

		private object GetExpandoInformationValue(string attributeName)
		{
			// The cast assumes the returned attribute set implements IGenericAttributeSet; any
			// other result throws InvalidCastException.
			IGenericAttributeSet expandoInfo =
				(IGenericAttributeSet)m_ProgramInfoCoreObject.GetAttributeSet(typeof(IExpandoInformationData));

			return expandoInfo.GetAttribute(
				attributeName);
		}

		private void SetExpandoInformationValue(string attributeName, object attributeValue)
		{
			IGenericAttributeSet expandoInfo =
				(IGenericAttributeSet)m_ProgramInfoCoreObject.GetAttributeSet(typeof(IExpandoInformationData));

			// The converter is chosen from the incoming value's runtime type and must be able to
			// produce m_AttributeType; if it cannot, the write throws BlockLogicException and
			// nothing is stored.
			TypeConverter typeFromConverter = TypeDescriptor.GetConverter(attributeValue);

			if (!typeFromConverter.CanConvertTo(m_AttributeType))
			{
				throw new BlockLogicException(string.Format(
					"{0}: Cant' convert from {1} to {2}", m_AttributeName, attributeValue.GetType().Name,
					m_AttributeType.Name));
			}

			object type = typeFromConverter.ConvertTo(attributeValue, m_AttributeType);
			expandoInfo.SetAttribute(attributeName, type);
		}

		/// <summary>
		/// Notification method handler, called when attributes of the program information object
		/// observed by this <see cref="PropertyAdapterProgramInformation"/> are changed or read.
		/// </summary>
		/// <param name="notificationType"> Type of occured notification. </param>
		/// <param name="modelChangeTypes"> Type of model changes. </param>
		/// <param name="modelChanges"> Delta object. </param>
		private void OnProgramInfoChanged(NotificationType notificationType, ModelChangeTypes modelChangeTypes,
			IModelChanges modelChanges)
		{
			// Selects the subscription id that matches the arriving notification type, so that
			// GetChangedObjects is queried for the same subscription that delivered the call.
			NotificationId notificationId = m_SubscriptionReadId;
			if (notificationType == NotificationType.Updated)
			{
				notificationId = m_SubscriptionUpdateId;
			}


			// Bit test on the flags value; notifications without AttributesChanged are ignored.
			if ((modelChangeTypes & ModelChangeTypes.AttributesChanged) > 0)
			{
				bool changedObject = false;

				IEnumerable<ObjectId> changedObjects = modelChanges.GetChangedObjects(notificationId);
				foreach (ObjectId modelChange in changedObjects)
				{
					// Only changes to this adapter's own object are relevant; the loop stops at
					// the first match.
					if (modelChange.Equals(m_ProgramInfoCoreObject.Id))
					{
						changedObject = true;
						break;
					}
				}

				if (changedObject)
				{
					// Get delta of changed object.
					IObjectChanges objectChanges = modelChanges.GetObjectChanges(m_ProgramInfoCoreObject.Id);

					if (objectChanges.IsAttributesChanged)
					{
						IEnumerable<IAttributeChange> attributesChange = objectChanges.GetChangedAttributes();

						foreach (IAttributeChange attribute in attributesChange)
						{
							// The event fires once for each change entry whose name matches, with
							// empty arguments, so listeners must re-read PropertyValue to get the
							// new value.
							if (attribute.AttributeName == m_AttributeName)
							{
								if (m_PropertyChangedEvent != null)
								{
									m_PropertyChangedEvent(this, PropertyAdapterExtensions.EmptyUpdateArgs);
								}
							}
						}
					}
				}
			}
		}

		#endregion

		#region Constants

		/// <summary>
		/// PropertyAdapter attribute names.
		/// </summary>
		public const string c_AttributeMaxLoadMemory = "MaxLoadMemory";

		#endregion

		#region Fields

		private readonly ICoreObject m_ProgramInfoCoreObject;

		private readonly string m_AccessPrefix;

		private readonly string m_AttributeName;

		private readonly Type m_AttributeType;

		/// <summary>
		/// Holds the attached handlers; null means none are attached, and it is the condition the
		/// remove accessor uses to release the subscriptions.
		/// </summary>
		private EventHandler<PropertyAdapterUpdateEventArgs> m_PropertyChangedEvent = null;

		/// <summary>
		/// Both ids start as InvalidId and are set only while a subscription is held.
		/// </summary>
		private NotificationId m_SubscriptionUpdateId = NotificationId.InvalidId;

		private NotificationId m_SubscriptionReadId = NotificationId.InvalidId;

		#endregion
	}
}
