using System;
using System.ComponentModel;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.PlcLanguages.BlockLogic.Notifications;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Property adapter for the interface IIECPLObject
    /// </summary>
    [Serializable]
    internal sealed class PropertyAdapterNumbering : IPropertyAdapterExtend
    {
        #region Constructor and Member
        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="coreObject"> reference to core object</param>
        /// <param name="propertyName"> property name</param>
        public PropertyAdapterNumbering(ICoreObject coreObject, string propertyName)
        {
            m_CoreObject = coreObject;
            m_PropertyName = propertyName;
            m_ReadOnly = true;

            // Default prefix for automation access; AccessPrefix can replace it later, but
            // IsAccessValid never compares against it.
            m_AccessPrefix = "PlcLanguages.BlockLogic.Block";
        }
        #endregion

        #region private properties
        /// <summary>
        /// Return the core object
        /// </summary>
        private ICoreObject CoreObject
        {
            get { return m_CoreObject; }
        }

        /// <summary>
        /// Handle to the interface IIECPLObject of the core object
        /// </summary>
        private IIECPLObject IECPLObject
        {
            // Resolved again on every access instead of cached, so a null result is seen each time
            // and handled by callers such as PropertyValue, Enable and ReadOnly.
            get { return IecplUtilities.GetIECPLObject(m_CoreObject); }
        }

        /// <summary>
        /// Handle to the notification service.
        /// </summary>
        /// <value>The notification service.</value>
        private INotificationServiceIecplObjects IecplNotificationService
        {
            get
            {
                // Only a successful lookup is cached. While the PLC is online the field stays
                // null, so a later call can still pick up the service once the PLC is offline.
                if (m_IecplNotificationService == null)
                {
                    var iecplObject = this.IECPLObject;
                    // Online PLC objects get no notification service here, so PropertyChanged
                    // subscribers then receive no attribute-change notifications.
                    if (iecplObject != null && iecplObject.PLC.IsOffline)
                    {
                        m_IecplNotificationService = iecplObject.PLC.Services.Get<INotificationServiceIecplObjects>();
                    }
                }
                return m_IecplNotificationService;
            }
        }
        #endregion
        
		#region IPropertyAdapter Members

        /// <summary>
        /// Retruns true if the This proeprty is browsable.
        /// </summary>
        public bool Browsable
        {
            get 
            {
                return true;
            }            
        }

        /// <summary>
        /// Returns true if the property is editable.
        /// </summary>
        public bool Enable
        {
            get
            {
                // With no IIECPLObject the property is reported as disabled and read-only;
                // otherwise Enable simply mirrors m_ReadOnly.
                return IECPLObject != null && !m_ReadOnly;
            }
        }

        /// <summary>
        /// Return the property name.
        /// </summary>
        public string PropertyName
        {
            get { return m_PropertyName; }
        }

        /// <summary>
        /// Return the property owner.
        /// </summary>
        public object PropertyOwner
        {
            get { return CoreObject; }
        }

        /// <summary>
        /// Return the property type of the volatile property (Visible in the debug view)
        /// </summary>
        public Type PropertyType
        {
            get { return typeof(string); }
        }

        public object PropertyValue
        {
            get
            {
                var iecplObject = this.IECPLObject;

                if (iecplObject == null)
                {
                    return null;
                }
                
                // Unsupported objects show a fixed placeholder instead of a numbering mode.
                if (!iecplObject.ObjectState.IsSupported) return "---";
                    
                // AutoNumber is shown as a localized text, either the automatic or the manual
                // renumbering resource string.
                return ConvertToString(iecplObject.AutoNumber);
            }
            // Empty setter: the value cannot be changed through this adapter.
            set
            { }
        }

        /// <summary>
        /// Return true if the property is read only.
        /// This property is always read-only
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return IECPLObject == null || m_ReadOnly;
            }
        }

        /// <summary>
        /// Return the type converter of the property(The default type converter is used, for this property);
        /// </summary>
        public TypeConverter TypeConverter
        {
            get { return null;}
        }

        /// <summary>
        /// Returns the type editor of the property.
        /// </summary>
        public object TypeEditor
        {
            get
            {
                object typeEditor = null;
                Attribute typeEditorAttribute;
                // The editor lookup starts from the EditorAttribute of the owner's type, but the
                // editor is then requested for string (PropertyType) using that attribute's type
                // as the base editor type.
                typeEditorAttribute = TypeDescriptor.GetAttributes(PropertyOwner.GetType())[typeof(EditorAttribute)];
                if (typeEditorAttribute != null)
                {
                    typeEditor = TypeDescriptor.GetEditor(PropertyType, typeEditorAttribute.GetType());
                }
                return typeEditor;
            }
        }

        /// <summary>
        /// Will be fired, when the automatic numbering attribute is changed.
        /// The first subscriber registers for attribute change notifications of the object.
        /// </summary>
        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            add
            {
                // Only the first handler creates the subscription. A subscription id of -1 means
                // none is active, so a second subscription is never made while one exists.
                if (m_PropertyChangedEvent == null && m_SubscriptionUpdateId == -1 && IecplNotificationService != null)
                {
                    // Subscribes in the pre-notification phase to the same four attribute change
                    // kinds that OnAttributeChanged filters for. Keep both lists in step.
                    m_SubscriptionUpdateId =
                        IecplNotificationService.SubscribeForObject(
                            Automation.ObjectFrame.Notification.NotificationType.PreNotification,
                            IecplObjectChangeTypes.ObjectAttributeChange | IecplObjectChangeTypes.ObjectAttributeModified | IecplObjectChangeTypes.ObjectAttributeInitialized | IecplObjectChangeTypes.ObjectAttributeUnset,
                            IECPLObject, OnAttributeChanged);
                }
                // The handler is added even when no subscription could be made, such as when the
                // PLC is online; it then fires only through FirePropertyChangedEvent.
                m_PropertyChangedEvent += value;
            }
            remove
            {
                if (m_PropertyChangedEvent != null)
                {
                    m_PropertyChangedEvent -= value;
                }
                // When the last handler leaves, the service subscription is released and the id is
                // reset to -1, so a later add subscribes again.
                if (m_PropertyChangedEvent == null && m_SubscriptionUpdateId != -1)
                {
                    IecplNotificationService.UnsubscribeNotification(m_SubscriptionUpdateId);
                    m_SubscriptionUpdateId = -1;
                }
            }
        }

        /// <summary>
        /// Set the new property value without any update.
        /// </summary>
        public void SetValueWithoutCommand(object value)
        {            
        }

        /// <summary>
        /// Gets the Service of the Specified type. If the service type is not found null value is returned.
        /// </summary>
        /// <param name="serviceType">Type of the service required</param>
        public object GetService(Type serviceType)
        {
            if (null == serviceType)
            {
                throw new ArgumentNullException("serviceType");
            }

            if (serviceType == typeof(IPropertyAdapter))
            {
                return this;
            }
            
            if (serviceType == typeof(IPropertyAdapterExtend))
            {
                return this;
            }
            
            
            return null;
        }
        #endregion

		#region IPropertyAdapterExtend Members
        
        /// <summary>
        /// Caption/display name.
        /// </summary>
        public MultiLanguageString Caption
        {
            get { return new MultiLanguageString(""); }
        }

        /// <summary>
        /// Get AccessPrefix of the source object for attribute. Possible values are:
        /// Online, Offline, and derived from those.
        /// </summary>
        public string AccessPrefix
        {
            get
            {
                return m_AccessPrefix;
            }

            set
            {
                m_AccessPrefix = value;
            }
        }

        /// <summary>
        /// Fires PropertyChangedEvent.
        /// </summary>
        /// <param name="eventArgs">Update flags.</param>
        public void FirePropertyChangedEvent(PropertyAdapterUpdateEventArgs eventArgs = null)
        {
            if (null == m_PropertyChangedEvent)
            {
                return;
            }

            // When no arguments are passed, subscribers receive the shared visualization-changed
            // arguments.
            m_PropertyChangedEvent(this, eventArgs ?? PropertyAdapterCommon.VisualizationChangedUpdateArgs);
        }

        /// <summary>
        /// Indicates whether access to the underlying attribute is valid for the current context.
        /// </summary>
        /// <param name="accessPrefix">Current Access Kind</param>
        /// <returns>"true" if access is valid, "false" otherwise.</returns>
        public bool IsAccessValid(string accessPrefix)
        {
            // An empty string also throws ArgumentNullException. Every non-empty prefix is
            // accepted.
            if (string.IsNullOrEmpty(accessPrefix))
            {
                throw new ArgumentNullException("accessPrefix");
            }
            
            return true;
        }

        /// <summary>
        /// Validates the value in the current context and a compile command is about to be run.
        /// Any issues identified are translated into error messages that are written to the output window.
        /// </summary>
        /// <param name="feedbackContext">Feedback Context</param>
        /// <param name="message">message to be displayed in case of failure</param>
        /// <returns>"true" if successful, "false" otherwise</returns>
        public bool ValidateOnCompile(IFeedbackContext feedbackContext, out IMessageCell message)
        {
            if (null == feedbackContext)
            {
                throw new ArgumentNullException("feedbackContext");
            }

            message = null;
            
            return true;
        }
        #endregion

		#region Private Methods
        /// <summary>
        /// Method to convert the bool value to string for displaying in the property grid.
        /// </summary>
        /// <param name="value"> bool value, whether true or false. </param>
        /// <returns> string to display in the property grid view item. </returns>
		private static string ConvertToString(bool value) 
		{
			// The resource keys are looked up in _Resource.PropertiesNames, so renaming them there
			// breaks this text.
			return new MultiLanguageString(value ? "RenumberingAutomatic" : "RenumberingManual", typeof(_Resource.PropertiesNames)).ToString();
		}

        /// <summary>
        /// OnAttributeChange will call FirePropertyChange.
        /// Called when the attribute AutoNumber has changed.
        /// </summary>
        /// <param name="notificationType"></param>
        /// <param name="iecplObjectChangeTypes"></param>
        /// <param name="iecplObjectChanges"></param>
        private void OnAttributeChanged(Automation.ObjectFrame.Notification.NotificationType notificationType,
            IecplObjectChangeTypes iecplObjectChangeTypes, IIecplObjectChanges iecplObjectChanges)
        {
            // The service can deliver other change kinds as well; only attribute changes are
            // examined here.
            if ((iecplObjectChangeTypes & (IecplObjectChangeTypes.ObjectAttributeChange |
                IecplObjectChangeTypes.ObjectAttributeModified |
                IecplObjectChangeTypes.ObjectAttributeInitialized |
                IecplObjectChangeTypes.ObjectAttributeUnset)) != 0)
            {
                foreach (var change in iecplObjectChanges.GetChangedAttributes(this.IECPLObject))
                {

                    // The handler fires once for each changed attribute named AutoNumber, and
                    // changes to other attributes of the object are ignored.
                    if (change.AttributeName == "AutoNumber")
                    {
                        FirePropertyChangedEvent(null);
                    }
                }
            }
        }
        #endregion
        
        #region Private Data
        /// <summary>
        /// Reference of CoreObject
        /// </summary>
        private readonly ICoreObject m_CoreObject;

        /// <summary>
        /// Property name
        /// </summary>
        private readonly string m_PropertyName;

        /// <summary>
        /// Property whether readonly or modifiable
        /// In persistent types, attributes that are not changeable by the user (e.g. number) are read only
        /// This property is relevant only to those attributes.
        /// </summary>
        private readonly bool m_ReadOnly;

        /// <summary>
        /// Access metaclass name
        /// </summary>
        private string m_AccessPrefix;

        /// <summary>
        /// Decorated Event for property change notification
        /// </summary>
        private EventHandler<PropertyAdapterUpdateEventArgs> m_PropertyChangedEvent;

        /// <summary>
        /// Notification service instance
        /// </summary>
        private INotificationServiceIecplObjects m_IecplNotificationService;

        /// <summary>
        /// -1 is the "not subscribed" marker, checked in both the add and remove accessors.
        /// </summary>
        private int m_SubscriptionUpdateId = -1;

        #endregion
    }
}
