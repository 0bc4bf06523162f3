using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.BusinessLogic.ConstraintsHandling.Extensions;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Storage;
using Siemens.Automation.Openness.ObjectModel;
using Siemens.Automation.Openness.ObjectModel.DataExchange;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes;
using Siemens.Welrator.PlcLanguages.Diagnostics.DataModel.ObjectState;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Property adapter for the interface IIECPLObject
    /// </summary>
    [Serializable]
    internal class PropertyAdapterPLCDatatype : PropertyAdapterCommonBase, IDynamicAttribute, IAttributeSimple, IAttributePropertyAdapter, IAttribute, IAttributeReadAccess, IAttributeWriteAccess, ISimpleTypes, IAttributeServiceProvider, IPropertyAdapterExtend, IPropertyAdapter, IServiceProvider, IPropertyValidateValue, IIecplPropertyAdapter, IAttributeDataExchangeService, IAttributeService, IDataExchangeTypeConverter
    {
        #region Construction and destruction
        /// <summary>
        /// Constructor for PropertyAdapterPLCDatatype.
        /// </summary>
        public PropertyAdapterPLCDatatype(ICoreObject coreObject, string attributeName, Type type, bool readOnly, Type attibuteSetType = null)
        {
            CoreObject = coreObject;
            m_AttributeName = attributeName;
            m_Type = type;
            m_AttributeReadOnly = readOnly;
            m_AttributeSetType = attibuteSetType;
            // Constraints.Null is a marker for "not looked up yet"; ValidateValue replaces it with
            // the first lookup.
            m_Constraint = Constraints.Null;
        }
        #endregion

        #region Properties
        /// <summary>
        /// The core object of the data type.
        /// </summary>
        protected ICoreObject CoreObject
        {
            get { return m_CoreObject; }
            set { m_CoreObject = value; }
        }

        /// <summary>
        /// Handle to the interface IIECPLObject of the core object
        /// </summary>
        protected IIECPLObject IECPLObject
        {
            get { return IecplUtilities.GetIECPLObject(m_CoreObject); }
        }

        /// <summary>
        /// Working context of the core object.
        /// </summary>
        protected IWorkingContext WorkingContext
        {
            get { return CoreObject.GetWorkingContext(); }
        }

        /// <summary>
        /// Access kind for data exchange.
        /// </summary>
        public DataExchangeAttributeAccess Access
        {
            get { return DataExchangeAttributeAccess.Read; }
        }
        #endregion

        #region IPropertyAdapter Members
        /// <summary>
        /// Will be fired, when the property is changed.
        /// </summary>
        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged;

        /// <summary>
        /// Set the new property value without any update.
        /// </summary>
        /// <param name="value">The new value.</param>
        public void SetValueWithoutCommand(object value)
        {
            // A direct cast, so this throws if the IIECPLObject does not implement
            // IPropertyDirectAccess.
            IPropertyDirectAccess directAccess = (IPropertyDirectAccess)IECPLObject;
            directAccess.SetValueWithoutCommand(m_AttributeName, value);
        }

        /// <summary>
        /// Returns true if the Property is read only.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                // A read-only flag set at construction always wins over the instance state.
                if (m_AttributeReadOnly)
                {
                    return m_AttributeReadOnly;
                }
                // Swichting is only supported when the object is opened for changes.
                if (!m_InstanceReadOnly && CoreObject.Context.IsReadOnly)
                {
                    // Read-only context -> Property editor will switch to readonly!
                    m_InstanceReadOnly = true;
                }

                return m_InstanceReadOnly;
            }
        }

        /// <summary>
        /// Returns the Type Editor instance.
        /// </summary>
        public object TypeEditor
        {
            get
            {
                return TypeDescriptor.GetEditor(m_Type, typeof(UITypeEditor));
            }
        }

        /// <summary>
        /// Returns the property value.
        /// </summary>
        public object PropertyValue
        {
            get
            {
                object value = null;
                IIECPLObject iecObj = IECPLObject;

                // Attribute names not listed here yield null.
                switch (m_AttributeName)
                {
                    case "PvcContentDescriptions":
                        // The list holds the object cast to IPvcContentDescription, or a null
                        // entry if it does not implement that interface.
                        value = new List<Siemens.Automation.FrameApplication.PropertyEditor.IPvcContentDescription>() { iecObj as Siemens.Automation.FrameApplication.PropertyEditor.IPvcContentDescription };
                        break;
                    case "Name":
                        value = iecObj.Name;
                        break;
                    case "AbsoluteName":
                        value = iecObj.GetAbsoluteName();
                        break;
                    case "Title":
                        value = iecObj.Header.Title;
                        break;
                    case "Comment":
                        value = iecObj.Header.Comment;
                        break;
                    case "Number":
                        value = iecObj.Number;
                        break;
                    case "PnvVisible":
                        value = true;
                        // Hidden only for online objects that belong to a classic PLC.
                        if (this.CoreObject.IsTypeOf(OnlineObjectData.FullName) && iecObj.PLC.IsClassicPLC)
                        {
                            value = false;
                        }
                        break;
                    case "LibraryTypeDisplayVersion":
                        value = iecObj.LibraryTypeDisplayVersion;
                        break;
                    case "LibraryTypeState":
                        value = iecObj.LibraryTypeState;
                        break;
                    case "IsConsistent":
                        value = iecObj.BuildInfo.IsConsistent;
                        break;
                }



                return value;
            }
            set
            {
                // Handling of PropertyChangeCommand in case of ObjectSyncAction
                WorkingContextExtensionFacade.Instance.GetCommonService<ICommandProcessor>(WorkingContext).ExecuteSetPropertyCommand(this, value, null);
            }
        }

        /// <summary>
        /// Returns the TypeConverter instance.
        /// </summary>
        public TypeConverter TypeConverter
        {
            get { return TypeDescriptor.GetConverter(m_Type); }
        }

        /// <summary>
        /// Returns the property owner.
        /// </summary>
        public object PropertyOwner
        {
            get { return CoreObject; }
        }

        /// <summary>
        /// Returns the property type.
        /// </summary>
        public Type PropertyType
        {
            get { return m_Type; }
        }

        /// <summary>
        /// Returns true if the Property is browsable.
        /// </summary>
        public bool Browsable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Returns the Property name.
        /// </summary>
        public string PropertyName
        {
            get { return m_AttributeName; }
        }

        /// <summary>
        /// returns the status of the Property is editable.
        /// </summary>
        public bool Enable
        {
            // Editable only while the working context is not online.
            get { return !WorkingContextExtensionFacade.Instance.GetCommonService<ISplOnlineService>(WorkingContext).IsOnline; }
        }

        /// <summary>
        /// Gets the Service of the Specified type. If the service type is not found null value is returned.
        /// </summary>
        /// <param name="serviceType">Type of the service required</param>
        public object GetService(Type serviceType)
        {
            // IPropertyValidateValue
            if (serviceType == typeof(IPropertyValidateValue))
            {
                return this;
            }
            else if (serviceType == typeof(IPropertyAdapter))
            {
                return this;
            }
            else
            {
                return null;
            }
        }
        #endregion

        #region IPropertyAdapterExtend Members
        /// <summary>
        /// Sets the read-only mode of this instance and notifies the subscribers on a change.
        /// </summary>
        public void SetReadOnly(bool readOnly)
        {
            if (m_InstanceReadOnly != readOnly)
            {
                m_InstanceReadOnly = readOnly;
                // Subscribers are notified only when the value actually changes.
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, PropertyAdapterCommon.VisualizationChangedUpdateArgs);
                }
            }
        }

        /// <summary>
        /// FirePropertyChangedEvent is used to fired, when the property is changed.
        /// This method should handle all PropertyChangeEvents of the adapter!
        /// </summary>
        /// <param name="eventArgs">Update flags.</param>
        public void FirePropertyChangedEvent(PropertyAdapterUpdateEventArgs eventArgs = null)
        {
            if (this.PropertyChanged == null)
            {
                return;
            }

            this.PropertyChanged(this, eventArgs ?? PropertyAdapterCommon.VisualizationChangedUpdateArgs);
        }

        /// <summary>
        /// Caption/display name.
        /// </summary>
        public MultiLanguageString Caption
        {
            get
            {
                // Built once and cached, so a later change of m_AttributeName would not update it.
                if (m_Caption == null)
                {
                    switch (m_AttributeName)
                    {
                        case "Number":
                            m_Caption = new MultiLanguageString("TooltipNumber", typeof(Siemens.Welrator.PlcLanguages.BlockLogic._Resource.PropertiesNames));
                            break;
                        default:
                            m_Caption = new MultiLanguageString("");
                            break;
                    }
                }

                return m_Caption;
            }
        }

        /// <summary>
        /// Indicates whether access to the underlying attribute is valid for the current context.
        /// </summary>
        /// <param name="accessPrefix">Current Access Kind</param>
        /// <returns>"true" if access is valid, "false" otherwise.</returns>
        public bool IsAccessValid(string accessPrefix)
        {
            if (m_AccessPrefix.CompareTo(accessPrefix) == 0)
            {
                return true;
            }
            // Without an attribute set type, only an exact prefix match counts as valid.
            if (null == m_AttributeSetType)
            {
                return false;
            }
            return (m_AttributeSetType.FullName.CompareTo(accessPrefix) == 0);
        }

        /// <summary>
        /// Get and Set the AccessPrefix of the source object for attribute. Possible values are: PlcLanguages.BlockLogic.Offline, 
        /// PlcLanguages.BlockLogic.Online and derived from those.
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
        /// Validates the value in the current context and a compile command is about to be run.
        /// Any issues identified are translated into error messages that are written to the output window.
        /// </summary>
        /// <param name="feedbackContext">Feedback Context</param>
        /// <param name="messageCell">message to be displayed in case of failure</param>
        /// <returns>"true" if successful, "false" otherwise</returns>
        public bool ValidateOnCompile(IFeedbackContext feedbackContext, out IMessageCell messageCell)
        {
            messageCell = null;
            if (m_AttributeName == "Number")
            {
                MDDMinMax minMax;
                // The current number is checked at compile time against the same 1..65535 range
                // used when the value is edited.
                if (!CheckNumberBoundaries(IECPLObject.Number, out minMax))
                {
                    // A null feedback context still fails validation, but no message is logged.
                    if (feedbackContext != null)
                    {
                        MultiLanguageString invalidNumberTxt = new MultiLanguageString("BL_INVALID_NUMBER", "Siemens.Welrator.Lang.BlockLogic", "Siemens.Welrator.PlcLanguages.BlockLogic.FeedbackBlocklogic");
                        MessageCellParameters parameters = new MessageCellParameters(null, Caption, invalidNumberTxt);

                        messageCell = feedbackContext.Log("FeedbackBlocklogic", "BL_VALIDATION_ERROR", default(DisplayStrategy), parameters);
                    }
                    return false;
                }
            }
            return true;
        }

        public bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, System.Globalization.CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // The error info is reset to valid first, so an earlier error does not stick once a
            // value passes.
            SetErrorInfo(errorInfo, ErrorState.ValidValue, null);
            // string based constraints
            if (m_Constraint == Constraints.Null)
            {
                // Looked up once. Null from TryGetConstraint then means "no constraint" and stops
                // later lookups.
                m_Constraint = Constraints.TryGetConstraint(m_AttributeName, false);
            }

            if (inputValue is string && m_Constraint != null)
            {
                // Only string inputs are checked against the constraint. Any failure is expected
                // to surface from Validate itself, because the state is set to valid again right
                // afterwards.
                m_Constraint.Validate(inputValue);
                SetErrorInfo(errorInfo, ErrorState.ValidValue, null);
            }

            if (m_AttributeName == "Number")
            {
                if (inputValue == null)
                {
                    throw new ArgumentNullException("inputValue");
                }
                MDDMinMax minMax;
                // Convert.ToInt32 throws for text that is not numeric or lies outside the int
                // range, rather than returning false.
                if (!CheckNumberBoundaries(Convert.ToInt32(inputValue), out minMax))
                {
                    // The message arguments are the bounds, for example 1 and 65535.
                    SetErrorInfo(errorInfo, "BL_INVALID_UDT_NUMBER", new object[2] { minMax.MinValue, minMax.MaxValue });
                    return false;
                }

            }

            return true;
        }
        #endregion

        #region IDynamicAttribute Members
        /// <summary>
        /// Name of the dynamic attribute with prefix
        /// </summary>
        /// <value>Combination of access prefix and attribute name</value>
        public string DynamicAttributeNameWithPrefix
        {
            get
            {
                // For example, the default prefix plus "Number" gives
                // "PlcLanguages.BlockLogic.PLCDatatype.Number".
                return string.Concat(m_AccessPrefix, '.', PropertyName);
            }
        }

        /// <summary>
        /// Method to check whether the corresponding attribute is a Dynamic attribute
        /// The property adapter is also used for offline attributes, so we can only assume, that if requirements are
        /// not met, the attribute is not dynamic.
        /// </summary>
        /// <param name="attributeName">Name of the attribute with prefix, i.e.
        /// "PlcLanguages.BlockLogic.PLCDatatype.Number".</param>
        /// <returns>"true" if attribute is a dynamic attribute</returns>
        bool IDynamicAttribute.IsDynamicAttribute(string attributeName)
        {
            bool isDynamic = false;
            // Only the Number attribute of a data type block can be dynamic, and only when the
            // type is linked to a user library or is itself a library type.
            if (attributeName == "PlcLanguages.BlockLogic.PLCDatatype.Number" &&
                IECPLObject.Blocktype == BlockClass.DataTypeBlock)
            {
                if (IsUserDataTypeFromUserLibrary(IECPLObject) || LibraryTypeHelper.IsUserLibraryTypeInLibrary(CoreObject))
                {
                    return true;
                }
            }
            return isDynamic;
        }

        /// <summary>
        /// Method to overwrite the TypeConverter
        /// </summary>
        /// <param name="typeConverter">The new type converter</param>
        void IDynamicAttribute.SetTypeConverter(TypeConverter typeConverter)
        {
        }
        #endregion

        #region IIAttribute Members

        /// <summary>
        /// Name of the attribute
        /// </summary>
        string IAttribute.Name
        {
            get
            {
                // Any name other than Number maps to an empty string.
                string name = string.Empty;
                switch (m_AttributeName)
                {
                    case "PlcLanguages.BlockLogic.PLCDatatype.Number":
                    case "Number":
                        name = "Number";
                        break;
                }
                return name;
            }
        }

        #endregion

        #region IIAttributeReadAccess Members

        IPublicationProvider IAttributeReadAccess.ReadPublicationProvider
        {
            get
            {
                return PublicationProvider.PublishedDataExchange;
            }
        }

        #endregion

        #region IIAttributePropertyAdapter Members

        public string PropertyAdapterName
        {
            get
            {
                return DynamicAttributeNameWithPrefix;
            }
        }
        #endregion

        #region IIAttributeWriteAccess Members

        IPublicationProvider IAttributeWriteAccess.WritePublicationProvider
        {
            get
            {
                switch (m_AttributeName)
                {
                    case "PlcLanguages.BlockLogic.PLCDatatype.Number":
                    case "Number":
                        // Only Number can be written through data exchange. Every other attribute
                        // has no write provider.
                        return PublicationProvider.SystemDataExchange;
                    default:
                        return PublicationProvider.None;
                }
            }
        }

        #endregion

        #region ISimpleTypes Members

        IEnumerable<Type> ISimpleTypes.SimpleTypes
        {
            get
            {
                var type = ((IPropertyAdapter)this).PropertyType;
                return new[] { type };
            }
        }

        #endregion

        #region IAttributeServiceProvider Members

        T IAttributeServiceProvider.GetService<T>()
        {
            // The adapter itself is the only provider. A service it does not implement throws
            // instead of returning null.
            T serviceInstance = this as T;
            if (serviceInstance == null)
            {
                throw new NotSupportedException(String.Format("Service '{0}' not supported.", typeof(T)));
            }
            return serviceInstance;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Method to check the inputValue for Number.
        /// </summary>
        private static bool CheckNumberBoundaries(int number, out MDDMinMax mddMinMax)
        {
            // The valid number range is 1 to 65535 inclusive, so 0 and 65536 are rejected.
            mddMinMax = new MDDMinMax(1, 65535);
            return mddMinMax.Contains(number);
        }

        /// <summary>
        /// Returns true if iecplObject is a UserDataType and located in a UserLibrary.
        /// </summary>
        private static bool IsUserDataTypeFromUserLibrary(IIECPLObject iecplObject)
        {
            ICoreObject coreObject = iecplObject.CoreObject;
            // Missing, deleted, TRef or online objects never count as library-linked.
            if (coreObject == null || coreObject.IsDeleted || coreObject.IsTRef || iecplObject.PLC.IsOnline)
            {
                return false;
            }

            if (!LibraryTypeHelper.EnabledCoreObjectType(coreObject))
            {
                return false;
            }

            // Counts as coming from a user library only if an instance-of link exists.
            ICoreObject linkedCoreObject = coreObject.GetLinkedObject(SWObjectData.IsInstanceOf);

            if (linkedCoreObject != null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region Private Data
        private IConstraint m_Constraint;
        private bool m_InstanceReadOnly;
        private readonly bool m_AttributeReadOnly;
        private readonly Type m_Type;
        private readonly string m_AttributeName;
        private MultiLanguageString m_Caption;
        private ICoreObject m_CoreObject;
        private readonly Type m_AttributeSetType;
        private string m_AccessPrefix = "PlcLanguages.BlockLogic.PLCDatatype";
        #endregion
    }
}
