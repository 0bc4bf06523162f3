namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Runtime.CompilerServices;

    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.Openness.ObjectModel;
    using Siemens.Automation.Openness.ObjectModel.DataExchange;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.Command.Implementation;
    using Siemens.Welrator.PlcLanguages.Utilities;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

    /// <summary>
    /// Property Adapter for Simulation
    /// </summary>
    internal sealed class PropertyAdapterSimulation : PropertyAdapterCommonBase, IPropertyAdapterExtend, IPropertyValidateValue, IPropertyDefaultValue, IDynamicAttribute, IAttributeSimple, IAttributeServiceProvider, IAttributeDataExchangeService, IAttributeService, IDataExchangeTypeConverter
    {
        /// <summary>
        /// The property owner
        /// </summary>
        private readonly ICoreObject m_PropertyOwner;

        /// <summary>
        /// The property name
        /// </summary>
        private readonly string m_PropertyName;

        /// <summary>
        /// The type converter to be used 
        /// </summary>
        private TypeConverter m_TypeConverter;

        /// <summary>
        /// IECPLObject, just a rename for better reading
        /// </summary>
        private IIECPLObject m_IECPLObject;

        /// <summary>
        /// Backing field for PropertyChanged event
        /// </summary>
        private EventHandler<PropertyAdapterUpdateEventArgs> m_PropertyChanged;

        /// <summary>
        /// Backing field for property ApiPrefix
        /// </summary>
        private string m_AccessPrefix;

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyAdapterSimulation"/> class
        /// </summary>
        /// <param name="propertyOwner">Owner object of the property.</param>
        public PropertyAdapterSimulation(ICoreObject propertyOwner)
        {
            // The owner is required; IECPLObject and PropertyValue both resolve from it.
            if (propertyOwner == null)
            {
                throw new ArgumentNullException("propertyOwner");
            }
            this.m_PropertyOwner = propertyOwner;
            // Simulation is the property name used for the grid and for the prefixed name; the
            // data exchange name is PLCSimAdvancedSupport.
            this.m_PropertyName = "Simulation";
            this.m_AccessPrefix = "PlcLanguages.BlockLogic.CodeBlock";  
        }

        #region private

        /// <summary>
        /// Gets the IECPL object.
        /// </summary>
        /// <value>The IECPL object.</value>
        #region Name = IECPLObject

        private IIECPLObject IECPLObject
        {
            [DebuggerStepThrough]
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get
            {
                // Resolved on first access and cached; if the lookup returns null it is tried
                // again on the next access.
                return this.m_IECPLObject ?? (this.m_IECPLObject = IecplUtilities.GetIECPLObject(this.m_PropertyOwner));
            }
        }

        #endregion

        #endregion private

        #region public

        #region Interface: IAttributeStandardValue or IPropertyAdapter

        #region Name = Browsable

        /// <summary>
        /// Indicates the whether the property should be available for adding to a property grid
        /// </summary>
        public bool Browsable
        {
            [DebuggerStepThrough]
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get
            {
                return true;
            }
        }

        #endregion

        #region Name = Enable
        /// <summary>
        /// Specified whether a property is enabled or disabled.
        /// True - if click on the property is allowed (default)
        /// False - if the property is disabled
        /// </summary>
        public bool Enable
        {
            [DebuggerStepThrough]
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get
            {
                return true;
            }
        }
        #endregion

        #region Name = PropertyName

        /// <summary>
        /// Name of the property, which is described by the associated property adapter
        /// </summary>
        public string PropertyName
        {
            [DebuggerStepThrough]
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get
            {
                return this.m_PropertyName;
            }
        }
        #endregion

        #region Name = PropertyOwner

        /// <summary>
        /// Owner object of the property, which is described by the associated property adapter
        /// </summary>
        public object PropertyOwner
        {
            [DebuggerStepThrough]
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get
            {
                return this.m_PropertyOwner;
            }
        }
        #endregion

        #region Name = PropertyType
        /// <summary>
        /// Type of the property, which is described by the associated property adapter.
        /// This is needed to give the cell the possibility to shot the property type
        /// without knowing the property value.
        /// On the other hand the property this way doesn't get capable of change its type
        /// by returning different types for each implementation of GetType() depending on an
        /// internal state.
        /// </summary>
        public Type PropertyType
        {
            [DebuggerStepThrough]
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get
            {
                return typeof(bool);
            }
        }
        #endregion

        #region Name = PropertyValue

        /// <summary>
        /// Value of the property.
        /// The caller has to check the type of the return value
        /// </summary>
        public object PropertyValue
        {
            [DebuggerStepThrough]
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get
            {
                // True when the owner has a simulation binary; it is computed on every read, not
                // stored.
                return AdditionalBinaryHelper.HasAdditionalBinary(this.m_PropertyOwner, PlusBinaryType.Simulation);
            }

            [DebuggerStepThrough]
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            set
            {
                // The value only shows whether a binary exists, so every write throws, matching
                // ReadOnly and the ReadOnly data exchange access.
                throw new System.NotSupportedException("Simulation property is read only!"); 
            }
        }
        #endregion

        #region Name = ReadOnly
        /// <summary>
        /// Specify whether value edit is available
        /// </summary>
        public bool ReadOnly
        {
            [DebuggerStepThrough]
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get
            {
                // Always read-only, independent of Enable, which is always true.
                return true;
            }
        }
        #endregion

        #region Name = TypeConverter

        /// <summary>
        /// Optional TypeConverter for value binding
        /// </summary>
        public TypeConverter TypeConverter
        {
            [DebuggerStepThrough]
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get
            {
                return this;
            }
        }
        #endregion

        #region Name = TypeEditor

        /// <summary>
        /// Creates the editor for editing of item's values
        /// </summary>
        public object TypeEditor
        {
            [DebuggerStepThrough]
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get
            {
                return null;
            }
        }
        #endregion

        #region Name = PropertyChanged

        /// <summary>
        /// Raised when a different value is set from another client by this property adapter
        /// </summary>
        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            add
            {
                // A handler that is already subscribed is not added again, so one handler never
                // runs twice per event.
                if (null == this.m_PropertyChanged || Array.IndexOf<Delegate>(this.m_PropertyChanged.GetInvocationList(), value) < 0)
                {
                    this.m_PropertyChanged += value;
                }
            }

            remove
            {
                // Removing from a null delegate is skipped; removing a handler that is not present
                // leaves the list unchanged.
                if (null != this.m_PropertyChanged)
                {
                    this.m_PropertyChanged -= value;
                }
            }
        }
        #endregion

        #region IPropertyAdapter Members

        /// <summary>
        /// Set Value Without Command
        /// </summary>
        /// <param name="value">value</param>
        public void SetValueWithoutCommand(object value)
        {
        }

        #endregion IPropertyAdapter Members
        #endregion Interface: IAttributeStandardValue or IPropertyAdapter

        #region TypeConverter members
        /// <summary>
        /// To be overwritten for convert based on IECPLObject.
        /// </summary>
        /// <param name="context">context</param>
        /// <param name="culture">culture</param>
        /// <param name="value">value</param>
        /// <param name="destinationType">Destination Type</param>
        /// <returns>returns converted object</returns>
        /// <seealso cref="System.ComponentModel.ITypeDescriptorContext"/>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // The bool is shown as a yes/no text; other conversions go to the base converter.
            return PropertyAdapterHelper.ConvertBoolYesNo(context, culture, value, destinationType, base.ConvertTo);
        }
        #endregion TypeConverter members

        #region IServiceProvider
        /// <summary>
        /// Gets the service which corresponds to the specified type.
        /// </summary>
        /// <param name="serviceType">Service type.</param>
        /// <returns>The service object, or null if the service is not available.</returns>
        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(IPropertyAdapter))
            {
                return this;
            }

            if (serviceType == typeof(IPropertyValidateValue))
            {
                return this;
            }

            // Also exposes IPropertyDefaultValue so callers can ask IsDefaultValue; other types
            // give null.
            if (serviceType == typeof(IPropertyDefaultValue))
            {
                return this;
            }

            return null;
        }
        #endregion IServiceProvider

        #region IPropertyAdapterCommon

        #region IPropertyAdapter, IPropertyShortInfo
        /// <summary>
        /// Represents the localized description
        /// </summary>
        public MultiLanguageString Caption
        {
            [DebuggerStepThrough]
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get
            {
                // A new empty caption on every call.
                return new MultiLanguageString("");
            }
        }

        /// <summary>
        /// Gets or sets the access prefix for the dynamic attribute
        /// </summary>
        public string AccessPrefix
        {
            [DebuggerStepThrough]
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get
            {
                return this.m_AccessPrefix;
            }
            set
            {
                this.m_AccessPrefix = value;
            }
        }

        #endregion
        #endregion IPropertyAdapterCommon

        #region Interface: IPropertyValidateValue
        /// <summary>
        /// Checks that the value is valid in respect to the actual (ValidationRule) check.
        /// </summary>
        /// <param name="inputValue">value</param>
        /// <param name="typeContext">context</param>
        /// <param name="cultureInfo">culture info</param>
        /// <param name="errorInfo">error info</param>
        /// <returns>true if value is valid</returns>
        public bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // Errors are reset to Success before returning, since every value counts as valid.
            this.SetErrorInfo(errorInfo, ErrorState.Success);
            return true;
        }
        #endregion Interface: IPropertyValidateValue

        #region IPropertyAdapterExtend

        #region IPropertyAdapterExtend Members

        /// <summary>
        /// Fire PropertyChangedEvent
        /// </summary>
        /// <param name="eventArgs">eventArgs</param>
        public void FirePropertyChangedEvent(PropertyAdapterUpdateEventArgs eventArgs = null)
        {
            if (this.m_PropertyChanged != null)
            {
                this.m_PropertyChanged(this, eventArgs ?? PropertyAdapterCommon.VisualizationChangedUpdateArgs);
            }
        }

        /// <summary>
        /// Is attribute access valid
        /// </summary>
        /// <param name="accessPrefix">accessPrefix</param>
        public bool IsAccessValid(string accessPrefix)
        {
            // An empty prefix is treated like null and throws ArgumentNullException, not
            // ArgumentException.
            if (String.IsNullOrEmpty(accessPrefix))
            {
                throw new ArgumentNullException("accessPrefix");
            }
            // Exact, case-sensitive comparison against the stored prefix through string.CompareTo;
            // for example, "PlcLanguages.BlockLogic.CodeBlock" matches and
            // "plclanguages.blocklogic.codeblock" does not.
            return (this.m_AccessPrefix.CompareTo(accessPrefix) == 0);
        }

        /// <summary>
        /// Callback will be called by validation manager
        /// </summary>
        /// <param name="feedbackContext">feedbackContext</param>
        /// <param name="message">in case an validation error occured the out parameter will contain an detailed message</param>
        /// <returns>true if the validation is ok</returns>
        public bool ValidateOnCompile(IFeedbackContext feedbackContext, out IMessageCell message)
        {
            message = null;
            return true;
        }
        #endregion IPropertyAdapterExtend Members

        #endregion IPropertyAdapterExtend

        #region IDynamicAttribute
        /// <summary>
        /// Is default flag
        /// </summary>
        /// <value><c>True</c> if [is default value]; otherwise, <c>false</c>.</value>
        public bool IsDefaultValue
        {
            get
            {
                // False, meaning no simulation binary, counts as the default value; the cast
                // assumes PropertyValue is always a bool.
                if (((bool)(PropertyValue)) == false)  // if false then default
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Checks whether the specified name describes a dynamic attribute
        /// </summary>
        /// <param name="attributeName">Name of the attribute.</param>
        /// <returns>
        ///   <c>True</c> if [is dynamic attribute] [the specified attribute name]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsDynamicAttribute(string attributeName)
        {
            bool dynamicAttribute = false;

            // The attribute exists only when the PLC's feature set supports simulation; a missing
            // feature set means no attribute.
            IInternalFeatureSet featureSet = this.IECPLObject.PLC.FeatureSetProvider.GetFeatureSet<IInternalFeatureSet>();
            if (featureSet != null && featureSet.IsSimulationSupported())
            {
                // Show this property for code blocks (created on PLC), IO-groups and technological objects
                if ((this.IECPLObject.Blocktype == BlockClass.HardwareInterface)
                || (this.IECPLObject.Blocktype == BlockClass.S7TechnologicalObject)
                || (this.IECPLObject.Blocktype == BlockClass.LocalData))
                {
                    dynamicAttribute = true;
                }
            }
            return dynamicAttribute;
        }

        #endregion

        #region IAttribute
        /// <summary>
        /// Specifies the name of the attribute, which is described by the object.
        /// </summary>
        string IAttribute.Name
        {
            // The explicit IAttribute name equals the public Name, so both paths give the same
            // name.
            get { return "PLCSimAdvancedSupport"; }
        }

        /// <summary>
        /// Gets the name of the attribute with prefix.
        /// </summary>
        /// <returns>Name of the attribute with prefix.</returns>
        public string DynamicAttributeNameWithPrefix
        {
            get
            {
                // For example "PlcLanguages.BlockLogic.CodeBlock" + "." + "Simulation" gives
                // "PlcLanguages.BlockLogic.CodeBlock.Simulation".
                return this.m_AccessPrefix + '.' + this.m_PropertyName;
            }
        }

        /// <summary>
        /// Gets the name of the property adapter from IPropertyAdapter
        /// </summary>       
        /// <returns>Property adapter name</returns>
        public string PropertyAdapterName
        {
            get { return this.DynamicAttributeNameWithPrefix; }
        }

        /// <summary>
        /// Specifies the name of the attribute, which is described by the object.        
        /// </summary>
        public string Name
        {
            get { return "PLCSimAdvancedSupport";}
        }

        /// <summary>
        /// Specifies the flag if the attribute is protected or not
        /// </summary>
        public bool Protected
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the read publication provider that provides the "WideOpenness" publication.
        /// </summary>
        public IPublicationProvider ReadPublicationProvider
        {
            get
            {
                // Reading is published for data exchange, while writing uses only the system
                // provider.
                return PublicationProvider.PublishedDataExchange;
            }
        }

        /// <summary>
        /// Gets the write publication provider.
        /// </summary>
        public IPublicationProvider WritePublicationProvider
        {
            get
            {
                return PublicationProvider.SystemDataExchange;
            }
        }

        #endregion

        #endregion public

        #region IAttributeService
        /// <summary>
        /// Set the Type Converter
        /// </summary>
        /// <param name="typeConverter">typeConverter</param>
        public void SetTypeConverter(TypeConverter typeConverter)
        {
            // Stored only for IDataExchangeTypeConverter; the grid's TypeConverter stays this
            // adapter.
            this.m_TypeConverter = typeConverter;
        }
        #endregion IAttributeService

        #region IAttributeSimple
        /// <summary>
        /// Gets simple types (UInt8, UInt16, UInt32, UInt64, Int8, Int16, Int32, Int64, Float, Double, Bool, Char, String, WString, DateTime)
        /// </summary>
        public IEnumerable<Type> SimpleTypes
        {
            // The only simple type is PropertyType, which is bool.
            get { return new Type[] { this.PropertyType };  }
        }
        #endregion IAttributeSimple

        #region IAttributeServiceProvider
        /// <summary>
        /// Gets the service of the specified type.
        /// </summary>
        /// <typeparam name="T">Type of service.</typeparam>
        /// <returns>Service.</returns>
        T IAttributeServiceProvider.GetService<T>()
        {
            // Any interface this class implements is returned as itself; anything else throws
            // NotSupportedException instead of returning null.
            var service = this as T;
            if (service == null)
            {
                throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "Service '{0}' not supported.", typeof(T)));
            }

            return service;
        }
        #endregion IAttributeServiceProvider

        #region IAttributeDataExchangeService

        /// <summary>
        /// Returns the access type the attribute supports. In the case of conflicting access types the more restrictive takes precedence.
        /// </summary>
        DataExchangeAttributeAccess IAttributeDataExchangeService.Access
        {
            get { 
                // Read-only for data exchange, in line with the setter that throws.
                return (DataExchangeAttributeAccess.ReadOnly);
            }
        }

        /// <summary>
        /// Get type converter for the IDataExchangeTypeConverter  attribute
        /// </summary>
        TypeConverter IDataExchangeTypeConverter.TypeConverter
        {
            get
            {
                // Null until SetTypeConverter has been called.
                return this.m_TypeConverter;
            }
        }
        #endregion



    }
}
