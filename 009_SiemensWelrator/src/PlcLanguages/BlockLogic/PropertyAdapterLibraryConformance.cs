using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Openness.ObjectModel;
using Siemens.Automation.Openness.ObjectModel.DataExchange;

using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// PropertyAdapter for object property LibraryConformance.
    /// </summary>
    [DebuggerDisplay("{ToString()}", Name = "{m_PropertyName,nq}")]
    internal sealed class PropertyAdapterLibraryConformance : PropertyAdapterCommonBase, IPropertyAdapterExtend, IDynamicAttribute, IAttributeDataExchangeService, IDataExchangeTypeConverter, IPropertyValidateValue, IPropertyDefaultValue
    {
        #region private constants
        private const string s_LibraryConformance_None = "LibraryConformance_None";
        private const string s_LibraryConformance_OK = "LibraryConformance_OK";
        private const string s_LibraryConformance_OldLibraryConformant = "LibraryConformance_OldLibraryConformant";
        private const string s_LibraryConformance_OldNotLibraryConformant = "LibraryConformance_OldNotLibraryConformant";
        private const string s_LibraryConformance_NotUpToDate = "LibraryConformance_NotUpToDate";
        private const string s_LibraryConformance_NotEnabledObjectType = "LibraryConformance_NotEnabledObjectType";
        private const string s_LibraryConformance_NotSupported = "LibraryConformance_NotSupported";
        private const string s_LibraryConformance_DerivedFromSystem = "LibraryConformance_DerivedFromSystem";
        private const string s_LibraryConformance_NotFaisafeClassified = "LibraryConformance_NotFaisafeClassified";
        private const string s_LibraryConformance_SingleInstanceCall = "LibraryConformance_SingleInstanceCall";
        private const string s_LibraryConformance_GlobalDBAccess_KHP = "LibraryConformance_GlobalDBAccess_KHP";
        private const string s_LibraryConformance_GlobalDBAccess = "LibraryConformance_GlobalDBAccess";
        private const string s_LibraryConformance_GlobalTagAccess_KHP = "LibraryConformance_GlobalTagAccess_KHP";
        private const string s_LibraryConformance_GlobalTagAccess = "LibraryConformance_GlobalTagAccess";
        private const string s_LibraryConformance_GlobalConstantAccess_KHP = "LibraryConformance_GlobalConstantAccess_KHP";
        private const string s_LibraryConformance_GlobalConstantAccess = "LibraryConformance_GlobalConstantAccess";
        private const string s_LibraryConformance_CalleeRenumberingNotPossible = "LibraryConformance_CalleeRenumberingNotPossible";
        private const string s_LibraryConformance_RegisterOrMemoryIndirectAccess = "LibraryConformance_RegisterOrMemoryIndirectAccess";
        private const string s_LibraryConformance_GlobalConstantAccessInInterfaceOfExternalDependency_KHP = "LibraryConformance_GlobalConstantAccessInInterfaceOfExternalDependency_KHP";
        private const string s_LibraryConformance_GlobalConstantAccessInInterfaceOfExternalDependency = "LibraryConformance_GlobalConstantAccessInInterfaceOfExternalDependency";
        private const string s_LibraryConformance_IsProdiagFB = "LibraryConformance_IsProdiagFB";
        private const string s_LibraryConformance_ErroneousSupervision = "LibraryConformance_ErroneousSupervision";
        #endregion

        #region private fields
        private readonly ICoreObject m_CoreObject;
        private readonly string m_PropertyName;
        private readonly bool m_ReadOnly;
        #endregion

        #region internal constructors
        internal PropertyAdapterLibraryConformance(ICoreObject coreObject, string accessPrefix) : base()
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }

            if (String.IsNullOrEmpty(accessPrefix))
            {
                throw new ArgumentNullException("accessPrefix");
            }

            m_CoreObject = coreObject;
            m_PropertyName = "LibraryConformance";
            m_ReadOnly = true;

            m_AccessPrefix = accessPrefix;
        }
        #endregion

        #region private properties
        private IIECPLObject IECPLObject
        {
            get
            {
                return IecplUtilities.GetIECPLObject(m_CoreObject);
            }
        }
        #endregion

        #region IECPLPropertyAdapter Members
        /// <summary>
        /// Gets a value indicating whether this property is browsable.
        /// </summary>
        /// <value>	If <c>true</c> the property is browsable. </value> 
        /// <returns>If <c>true</c> the property is browsable. </returns> 
        public bool Browsable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this property is editable.
        /// </summary>
        /// <value>	If <c>true</c> the property is ediable. </value> 
        /// <returns>If <c>true</c> the property is editable. </returns> 
        public bool Enable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Name of property.
        /// </summary>
        /// <value>	Name of property. </value> 
        /// <returns>The name of the property. </returns> 
        public string PropertyName
        {
            get
            {
                return m_PropertyName;
            }
        }

        /// <summary>
        /// Gets the owner of this property.
        /// That is the CoreObject that can be modified with this property.
        /// </summary>
        /// <value>Some thing like the CoreObject or any other object registered inside the CoreObjectHost. </value> 
        /// <returns>CoreObject that can be modified with this property. </returns> 
        public object PropertyOwner
        {
            get
            {
                return m_CoreObject;
            }
        }

        /// <summary>
        /// Gets the type of the modified property.
        /// </summary>
        /// <value>For instance <c>typeof(bool)</c> or <c>typeof(String)</c>. </value> 
        /// <returns>Type of the modified property. </returns> 
        public Type PropertyType
        {
            get
            {
                return typeof(String);
            }
        }

        /// <summary>
        /// Gets or sets the value of the modified property.
        /// It has to be the type from the PropertyType property.
        /// Set can execute a command, get returns the actual value.
        /// </summary>
        /// <value>Value of the modified property. </value> 
        /// <returns>Value of the modified property. </returns> 
        public object PropertyValue
        {
            get
            {

                // The getter builds one status text in two phases. The first phase stops at the
                // first check that returns text; only if none did do the dependency checks run and
                // append their lines.
                string libraryConformanceStatusText = null;

                LibraryConformanceProviderBase libraryConformanceProvider = this.GetLibraryConformanceProvider();

                libraryConformanceStatusText = CheckHasEnabledObjectTypeAndUpdateStatus(libraryConformanceProvider);

                // Each ?? step runs only while no earlier check has produced text, so the order
                // here sets which single message wins. For example, a type that is both not
                // enabled and derived from system shows only the not-enabled error.
                libraryConformanceStatusText = libraryConformanceStatusText ?? CheckIsDerivedFromSystemAndUpdateStatus(libraryConformanceProvider);
                
                libraryConformanceStatusText = libraryConformanceStatusText ?? CheckIsProdiagFBAndUpdateStatus(libraryConformanceProvider);

                // A conformance state of None, LibraryConformant or an old state ends the first
                // phase with a plain or error text, so the dependency checks never run for those
                // states.
                libraryConformanceStatusText = libraryConformanceStatusText ?? CheckNotSetAndUpdateStatus(libraryConformanceProvider);

                libraryConformanceStatusText = libraryConformanceStatusText ?? CheckLibraryConformantAndUpdateStatus(libraryConformanceProvider);

                libraryConformanceStatusText = libraryConformanceStatusText ?? CheckOldLibraryConformantAndUpdateStatus(libraryConformanceProvider);

                libraryConformanceStatusText = libraryConformanceStatusText ?? CheckOldNotLibraryConformantAndUpdateStatus(libraryConformanceProvider);

                // This only runs when every first-phase check returned null. The text starts as
                // null here and each check appends an "error" or "warning" line ending in "\r\n".
                if (String.IsNullOrEmpty(libraryConformanceStatusText))
                {
                    // The order of these calls sets the order of lines in the resulting multi-line
                    // text.
                    libraryConformanceStatusText = CheckIsUpToDateAndUpdateStatus(libraryConformanceProvider, libraryConformanceStatusText);

                    libraryConformanceStatusText = CheckIsSupportedAndUpdateStatus(libraryConformanceProvider, libraryConformanceStatusText);

                    libraryConformanceStatusText = CheckIsFailSafeClassifiedAndUpdateStatus(libraryConformanceProvider, libraryConformanceStatusText);

                    libraryConformanceStatusText = CheckHasSingleInstanceCallAndUpdateStatus(libraryConformanceProvider, libraryConformanceStatusText);

                    libraryConformanceStatusText = CheckHasAccessToGlobalDBAndUpdateStatus(libraryConformanceProvider, libraryConformanceStatusText);

                    libraryConformanceStatusText = CheckHasAccessToGlobalTagAndUpdateStatus(libraryConformanceProvider, libraryConformanceStatusText);

                    libraryConformanceStatusText = CheckHasAccessToGlobalConstantAndUpdateStatus(libraryConformanceProvider, libraryConformanceStatusText);

                    libraryConformanceStatusText = CheckIsCalleeRenumberingPossibleAndUpdateStatus(libraryConformanceProvider, libraryConformanceStatusText);

                    libraryConformanceStatusText = CheckHasRegisterOrMemoryIndirectAndUpdateStatus(libraryConformanceProvider, libraryConformanceStatusText);

                    libraryConformanceStatusText = CheckHasErroneousSupervisionAndUpdateStatus(libraryConformanceProvider, libraryConformanceStatusText);
                }

                // If no dependency check appended anything, the text is still null and falls back
                // to the OK text.
                libraryConformanceStatusText = libraryConformanceStatusText ?? GetResourceText(s_LibraryConformance_OK);

                return libraryConformanceStatusText;
            }
            // Writes are ignored on purpose, which matches ReadOnly being true and the data
            // exchange access being ReadOnly.
            set
            {
                // Write is not allowed in openness
                return;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this property is read only.
        /// </summary>
        /// <value>	If <c>true</c> the property is read only. </value> 
        /// <returns>If <c>true</c> the property is read only. </returns> 
        public bool ReadOnly
        {
            get
            {
                return m_ReadOnly;
            }
        }

        /// <summary>
        /// Returns the type converter for the modified property.
        /// </summary>
        /// <value>Type converter for the modified property. </value> 
        /// <returns>Type Converter for modified property. </returns> 
        public TypeConverter TypeConverter
        {
            get
            {
                return TypeDescriptor.GetConverter(PropertyType);
            }
        }

        /// <summary>
        /// Returns the type editor for the this type.
        /// </summary>
        /// <value>Type editor for the modified property. </value> 
        /// <returns>Type editor for modified property. </returns> 
        public object TypeEditor
        {
            get
            {
                return null;
            }
        }

        private EventHandler<PropertyAdapterUpdateEventArgs> m_PropertyChanged;

        /// <summary>
        /// Fires, if the property is rewritten.
        /// </summary>
        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            add
            {
                // A null handler is ignored so the combined delegate never holds a null entry.
                if (value != null)
                {
                    m_PropertyChanged += value;
                }
            }
            remove
            {
                if (m_PropertyChanged != null)
                {
                    m_PropertyChanged -= value;
                }
            }
        }

        /// <summary>
        /// Sets the value without a command.
        /// </summary>
        /// <param name="value">The value.</param>
        public void SetValueWithoutCommand(object value)
        {
            return;
        }

        /// <summary>
        /// Gets the service (implementation of generic interface).
        /// </summary>
        /// <param name="serviceType">Type of the service interface, like <see cref="PropertyAdapterCommon"/>.</param>
        /// <returns>Service implementation. </returns>
        /// <exception cref="System.ArgumentNullException"> %%serviceType is not null. This exception is thrown when this precondition is violated.</exception>
        public object GetService(Type serviceType)
        {
            if (serviceType == null)
            {
                throw new ArgumentNullException("serviceType", "The parameter 'serviceType' can not be null!");
            }

            // ServiceType is compared by exact type, so a derived or base interface type gets
            // null. Casts that this class does not implement would throw an InvalidCastException
            // here.
            if (serviceType == typeof(IPropertyAdapter))
            {
                return (IPropertyAdapter)this;
            }
            if (serviceType == typeof(IPropertyAdapterExtend))
            {
                return (IPropertyAdapterExtend)this;
            }
            if (serviceType == typeof(IPropertyValidateValue))
            {
                return (IPropertyValidateValue)this;
            }
            if (serviceType == typeof(IPropertyDefaultValue))
            {
                return (IPropertyDefaultValue)this;
            }
            return null;
        }

        #endregion IECPLPropertyAdapter Members

        #region IECPLPropertyAdapterExtend Members

        /// <summary>
        /// Gets the caption of this PropertyAdapter.
        /// </summary>
        /// <value>Designation of the property. </value> 
        /// <returns>Designation of the property. </returns> 
        public Siemens.Automation.Basics.MultiLanguageString Caption
        {
            get { return new MultiLanguageString(""); }
        }


        private string m_AccessPrefix;

        /// <summary>
        /// Gets the access prefix of this property adapter.
        /// </summary>
        /// <value>	Array of access strings. </value> 
        /// <returns>Access prefix of the property adapter.</returns> 
        public string AccessPrefix
        {
            get { return m_AccessPrefix; }
            set { m_AccessPrefix = value; }
        }

        /// <summary>
        /// Fires the property changed event.
        /// Control-Adapters usually do NOT have to call this event manually, because they are visualization-driven.
        /// Use this method only, if you REALLY REALLY need some special event for a non-visual adapter!
        /// </summary>
        /// <param name="eventArgs">The port update event arguments.</param>
        public void FirePropertyChangedEvent(PropertyAdapterUpdateEventArgs eventArgs = null)
        {
            if (m_PropertyChanged != null)
            {
                m_PropertyChanged(this, eventArgs ?? PropertyAdapterCommon.VisualizationChangedUpdateArgs);
            }
        }

        /// <summary>
        /// Checks if the given access prefix is valid for the instance of this PropertyAdapter.
        /// </summary>
        /// <param name="accessPrefix"><see cref="PropertyAdapterCommon"/>. </param>
        /// <returns>
        /// 	<c>true</c> if the given access prefix is valid; otherwise, <c>false</c>.
        /// </returns>
        /// <exception cref="System.ArgumentNullException"> %%accessPrefix is not null. This exception is thrown when this precondition is violated.</exception>
        public bool IsAccessValid(string accessPrefix)
        {
            if (String.IsNullOrEmpty(accessPrefix))
            {
                throw new ArgumentNullException("accessPrefix");
            }

            // This is an ordinal-sensitive, exact comparison through String.CompareTo with the
            // current culture. A prefix that differs only in case does not match.
            return (m_AccessPrefix.CompareTo(accessPrefix) == 0);
        }

        /// <summary>
        /// Validation on compile (e.g. BOOL variable for OBs is not permitted for instance variable).
        /// </summary>
        /// <param name="feedbackContext">The feedback context.</param>
        /// <param name="message">The message.</param>
        /// <returns>
        /// 	<c>true</c> if the value is valid; otherwise, <c>false</c>.
        /// </returns>
        public bool ValidateOnCompile(Siemens.Automation.CommonServices.IFeedbackContext feedbackContext, out Siemens.Automation.CommonServices.IMessageCell message)
        {
            message = null;
            return true;
        }

        /// <summary>
        /// Validates the value.
        /// </summary>
        /// <param name="inputValue">The new input value which should be validated.</param>
        /// <param name="typeContext">The type context.</param>
        /// <param name="cultureInfo">The culture info.</param>
        /// <param name="errorInfo">The error info.</param>
        /// <returns>
        /// 	<c>true</c> if the value is valid; otherwise, <c>false</c>.
        /// </returns>
        public bool ValidateValue(object inputValue, System.ComponentModel.ITypeDescriptorContext typeContext, System.Globalization.CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            base.SetErrorInfo(errorInfo, ErrorState.NoError, null);
            return true;
        }
        #endregion

        #region IAttribute members
        #region ISimpleTypes members
        /// <summary>
        /// SimpleTypes.
        /// </summary>
        IEnumerable<Type> ISimpleTypes.SimpleTypes
        {
            get
            {
                // Note: could be omitted due to implicit definition by attribute's Type property
                // But: could be useful if the actual type differs form attribute's Type property.
                //      i.e String[], which is not yet supported by ObjectModel -> as workaround Type.Type=String, SimpleType=[String ArrayType]
                yield return PropertyType;
                yield break;
            }
        }
        #endregion ISimpleTypes members

        #region IAttributePropertyAdapter members
        /// <summary>
        /// Gets the name of this attr.
        /// </summary>
        string IAttributePropertyAdapter.PropertyAdapterName
        {
            get { return this.DynamicAttributeNameWithPrefix; }
        }
        #endregion IAttributePropertyAdapter members

        #region IAttribute impl: Name
        /// <summary>
        /// Gets the name of this.
        /// </summary>
        string IAttribute.Name
        {
            get { return "LibraryConformanceStatus"; }
        }
        #endregion IAttribute impl: Name

        #region IAttributeReadAccess impl: ReadPublicationProvider
        /// <summary>
        /// Gets the read publication provider.
        /// </summary>
        Siemens.Automation.Openness.ObjectModel.IPublicationProvider IAttributeReadAccess.ReadPublicationProvider
        {
            get { return Siemens.Automation.Openness.ObjectModel.PublicationProvider.PublishedDataExchange; }
        }
        #endregion IAttributeReadAccess impl: ReadPublicationProvider

        #region IAttributeWriteAccess impl: WritePublicationProvider
        // Note that Attribute is readonly. So this is not needed if CanWrite is false. But in general an Attribute should implement both interfaces.
        /// <summary>
        /// Gets the write publication provider.
        /// </summary>
        Siemens.Automation.Openness.ObjectModel.IPublicationProvider IAttributeWriteAccess.WritePublicationProvider
        {
            get { return Siemens.Automation.Openness.ObjectModel.PublicationProvider.SystemDataExchange; }
        }
        #endregion IAttributeWriteAccess impl: WritePublicationProvider

        #region IDynamicAttribute impl
        /// <summary>
        /// Determines whether the attribute is a dynamic attribute.
        /// </summary>
        /// <param name="attributeName">Name of the attribute.</param>
        /// <returns>If <c>true</c> given attribute is a dynamic attribute.</returns>
        bool IDynamicAttribute.IsDynamicAttribute(string attributeName)
        {
            // The attribute is dynamic only for enabled core object types that are not
            // FC_PRG_TYPE_GEN. The attribute name passed in is not used.
            return LibraryTypeHelper.EnabledCoreObjectType(m_CoreObject) && (this.IECPLObject.Kind != Siemens.Welrator.Lang.Blocks.DOLExternal.BlockKind.FC_PRG_TYPE_GEN);
        }

        private System.ComponentModel.TypeConverter m_TypeConverter;

        /// <summary>
        /// Sets the local TypeConverter.
        /// </summary>
        /// <param name="typeConverter">A TypeConverter which converts SimpleTypes in ObjectModel types vice versa.</param>
        void IDynamicAttribute.SetTypeConverter(System.ComponentModel.TypeConverter typeConverter)
        {
            m_TypeConverter = typeConverter;
        }
        #endregion IDynamicAttribute impl

        #region public properties
        /// <summary>
        /// Gets the name of this dynamic attribute including the access prefix.
        /// </summary>
        /// <value>The name of this dynamic attribute with prefix.</value>
        public string DynamicAttributeNameWithPrefix
        {
            // For example, prefix "A.B" gives "A.B.LibraryConformance".
            get { return m_AccessPrefix + '.' + m_PropertyName; }
        }
        #endregion public properties

        #region IAttributeServiceProvider impl
        T IAttributeServiceProvider.GetService<T>()
        {
            // This uses an "as" cast, so T must be a reference type. Any interface this instance
            // lacks throws NotSupportedException instead of returning null.
            T serviceImplementation = this as T;

            if (serviceImplementation == null)
            {
                throw new System.NotSupportedException(String.Format("Service '{0}' not supported.", typeof(T)));
            }

            return serviceImplementation;
        }
        #endregion IAttributeServiceProvider impl

        #region IAttributeDataExchangeService
        DataExchangeAttributeAccess IAttributeDataExchangeService.Access
        {
            get { return DataExchangeAttributeAccess.ReadOnly; }
        }
        #endregion

        #region IDataExchangeTypeConverter impl
        TypeConverter IDataExchangeTypeConverter.TypeConverter
        {
            get { return m_TypeConverter; }
        }
        #endregion
        #endregion

        #region IPropertyDefaultValue members
        public bool IsDefaultValue
        {
            get
            {
                LibraryConformanceProviderBase libraryConformanceProvider = this.GetLibraryConformanceProvider();

                // A value counts as default when the conformance state is None, which is the same
                // case in which the getter shows the None text.
                return (libraryConformanceProvider.LibraryConformance == LibraryConformanceState.None);
            }
        }
        #endregion

        #region private methods
        private LibraryConformanceProviderBase GetLibraryConformanceProvider()
        {
            ILibraryConformanceProviderBase libraryConformanceProvider;

            // Anything that is not an ICodeBlockInternal is cast directly to
            // IInternalUserDataType, so other object kinds throw InvalidCastException. The
            // provider is also cast to LibraryConformanceProviderBase without a check.
            ICodeBlockInternal codeBlockInternal = this.IECPLObject as ICodeBlockInternal;
            if (codeBlockInternal == null)
            {
                libraryConformanceProvider = ((IInternalUserDataType)this.IECPLObject).LibraryConformanceProvider;
            }
            else
            {
                libraryConformanceProvider = codeBlockInternal.LibraryConformanceProvider;
            }

            return (LibraryConformanceProviderBase)libraryConformanceProvider;
        }
        #endregion

        #region CheckFieldButLibraryConformantFormInstance
        private string CheckHasEnabledObjectTypeAndUpdateStatus(LibraryConformanceProviderBase libraryConformanceProvider)
        {
            string libraryConformanceStatusText = null;

            if (!libraryConformanceProvider.HasEnabledObjectType)
            {
                libraryConformanceStatusText = GetErrorText(s_LibraryConformance_NotEnabledObjectType);
            }

            return libraryConformanceStatusText;
        }

        private string CheckIsDerivedFromSystemAndUpdateStatus(LibraryConformanceProviderBase libraryConformanceProvider)
        {
            string libraryConformanceStatusText = null;

            if (libraryConformanceProvider.IsLibraryElement)
            {
                libraryConformanceStatusText = GetErrorText(s_LibraryConformance_DerivedFromSystem);
            }

            return libraryConformanceStatusText;
        }

        private string CheckIsProdiagFBAndUpdateStatus(LibraryConformanceProviderBase libraryConformanceProvider)
        {
            string libraryConformanceStatusText = null;
            
            // Only code-block providers expose the Prodiag flag. Data type providers never produce
            // this error.
            if (((libraryConformanceProvider is CodeBlockLibraryConformanceProvider) && ((CodeBlockLibraryConformanceProvider)libraryConformanceProvider).IsProdiagFB))
            {
                libraryConformanceStatusText = GetErrorText(s_LibraryConformance_IsProdiagFB);
            }

            return libraryConformanceStatusText;
        }

        static private string CheckNotSetAndUpdateStatus(LibraryConformanceProviderBase libraryConformanceProvider)
        {
            string libraryConformanceStatusText = null;

            // The checks for None, LibraryConformant and OldLibraryConformant return resource text
            // without an error prefix. OldNotLibraryConformant is the only state that is shown as
            // an error.
            if (libraryConformanceProvider.LibraryConformance == LibraryConformanceState.None)
            {
                libraryConformanceStatusText = GetResourceText(s_LibraryConformance_None);
            }

            return libraryConformanceStatusText;
        }

        static private string CheckLibraryConformantAndUpdateStatus(LibraryConformanceProviderBase libraryConformanceProvider)
        {
            string libraryConformanceStatusText = null;

            if (libraryConformanceProvider.LibraryConformance == LibraryConformanceState.LibraryConformant)
            {
                libraryConformanceStatusText = GetResourceText(s_LibraryConformance_OK);
            }

           return libraryConformanceStatusText;
        }

        static private string CheckOldLibraryConformantAndUpdateStatus(LibraryConformanceProviderBase libraryConformanceProvider)
        {
            string libraryConformanceStatusText = null;

            if (libraryConformanceProvider.LibraryConformance == LibraryConformanceState.OldLibraryConformant)
            {
                libraryConformanceStatusText = GetResourceText(s_LibraryConformance_OldLibraryConformant);

            }

            return libraryConformanceStatusText;
        }

        private string CheckOldNotLibraryConformantAndUpdateStatus(LibraryConformanceProviderBase libraryConformanceProvider)
        {
            string libraryConformanceStatusText = null;

            if (libraryConformanceProvider.LibraryConformance == LibraryConformanceState.OldNotLibraryConformant)
            {
                libraryConformanceStatusText = GetErrorText(s_LibraryConformance_OldNotLibraryConformant);

            }

            return libraryConformanceStatusText;
        }
        #endregion CheckFieldButLibraryConformantFormInstance

        #region CheckFieldButLibraryConformantFormDependency
        private string CheckIsUpToDateAndUpdateStatus(LibraryConformanceProviderBase libraryConformanceProvider, string libraryConformanceStatusText)
        {
            if (!libraryConformanceProvider.IsUpToDate)
            {
                libraryConformanceStatusText = AddErrorText(s_LibraryConformance_NotUpToDate, libraryConformanceStatusText);
            }

            return libraryConformanceStatusText;
        }

        private string CheckIsSupportedAndUpdateStatus(LibraryConformanceProviderBase libraryConformanceProvider, string libraryConformanceStatusText)
        {
            if (!libraryConformanceProvider.IsSupported)
            {
                libraryConformanceStatusText = AddErrorText(s_LibraryConformance_NotSupported, libraryConformanceStatusText);
            }

            return libraryConformanceStatusText;
        }

        private string CheckIsFailSafeClassifiedAndUpdateStatus(LibraryConformanceProviderBase libraryConformanceProvider, string libraryConformanceStatusText)
        {
            if ((libraryConformanceProvider is CodeBlockLibraryConformanceProvider) && !((CodeBlockLibraryConformanceProvider)libraryConformanceProvider).IsFailSafeClassified)
            {
                libraryConformanceStatusText = AddErrorText(s_LibraryConformance_NotFaisafeClassified, libraryConformanceStatusText);
            }

            return libraryConformanceStatusText;
        }

        private string CheckHasSingleInstanceCallAndUpdateStatus(LibraryConformanceProviderBase libraryConformanceProvider, string libraryConformanceStatusText)
        {
            if ((libraryConformanceProvider is CodeBlockLibraryConformanceProvider) && ((CodeBlockLibraryConformanceProvider)libraryConformanceProvider).HasSingleInstanceCall)
            {
                libraryConformanceStatusText = AddErrorText(s_LibraryConformance_SingleInstanceCall, libraryConformanceStatusText);
            }

            return libraryConformanceStatusText;
        }

        private string CheckHasAccessToGlobalDBAndUpdateStatus(LibraryConformanceProviderBase libraryConformanceProvider, string libraryConformanceStatusText)
        {
            // Access to a global data block is an error only for know-how-protected objects.
            // Otherwise it is reported as a warning.
            if ((libraryConformanceProvider is CodeBlockLibraryConformanceProvider) && ((CodeBlockLibraryConformanceProvider)libraryConformanceProvider).HasAccessToGlobalDB)
            {
                if (this.IECPLObject.IsKnowHowProtected)
                {
                    libraryConformanceStatusText = AddErrorText(s_LibraryConformance_GlobalDBAccess_KHP, libraryConformanceStatusText);
                }
                else
                {
                    libraryConformanceStatusText = AddWarningText(s_LibraryConformance_GlobalDBAccess, libraryConformanceStatusText);
                }
            }

            return libraryConformanceStatusText;
        }

        private string CheckHasAccessToGlobalTagAndUpdateStatus(LibraryConformanceProviderBase libraryConformanceProvider, string libraryConformanceStatusText)
        {
            if ((libraryConformanceProvider is CodeBlockLibraryConformanceProvider) && ((CodeBlockLibraryConformanceProvider)libraryConformanceProvider).HasAccessToGlobalTag)
            {
                if (this.IECPLObject.IsKnowHowProtected)
                {
                    libraryConformanceStatusText = AddErrorText(s_LibraryConformance_GlobalTagAccess_KHP, libraryConformanceStatusText);
                }
                else
                {
                    libraryConformanceStatusText = AddWarningText(s_LibraryConformance_GlobalTagAccess, libraryConformanceStatusText);
                }
            }

            return libraryConformanceStatusText;
        }

        private string CheckHasAccessToGlobalConstantAndUpdateStatus(LibraryConformanceProviderBase libraryConformanceProvider, string libraryConformanceStatusText)
        {
            // This error should always be checked. This is a justification for this conformance error because it is hit by users of openness.
            if (libraryConformanceProvider.HasAccessToGlobalConstant)
            {
                if (this.IECPLObject.IsKnowHowProtected)
                {
                    libraryConformanceStatusText = AddErrorText(s_LibraryConformance_GlobalConstantAccess_KHP, libraryConformanceStatusText);
                }
                else
                {
                    libraryConformanceStatusText = AddWarningText(s_LibraryConformance_GlobalConstantAccess, libraryConformanceStatusText);
                }
            }

            // This warning is issued in the absolutely rare case, where an ExternalBody_Dependency is additionally linked within LibraryTypeInstances.
            // The error is only determined but not logged
            // (see LibraryConformanceProvider.CheckHasAccessToGlobalConstant) as this member is used to provide instant feedback for Property LibraryConformanceStatus.
            else if (libraryConformanceProvider.HasAccessToGlobalConstantInInterface || libraryConformanceProvider.HasIndirectAccessToGlobalConstantInBody)
            {
                if (this.IECPLObject.IsKnowHowProtected)
                {
                    libraryConformanceStatusText = AddErrorText(s_LibraryConformance_GlobalConstantAccessInInterfaceOfExternalDependency_KHP, libraryConformanceStatusText);
                }
                else
                {
                    libraryConformanceStatusText = AddWarningText(s_LibraryConformance_GlobalConstantAccessInInterfaceOfExternalDependency, libraryConformanceStatusText);
                }
            }

            return libraryConformanceStatusText;
        }

        private string CheckIsCalleeRenumberingPossibleAndUpdateStatus(LibraryConformanceProviderBase libraryConformanceProvider, string libraryConformanceStatusText)
        {
            // When renumbering is not possible, this is reported only for know-how-protected
            // objects. An unprotected object adds nothing here.
            if ((libraryConformanceProvider is CodeBlockLibraryConformanceProvider) && !((CodeBlockLibraryConformanceProvider)libraryConformanceProvider).IsCalleeRenumberingPossible)
            {
                if (this.IECPLObject.IsKnowHowProtected)
                {
                    libraryConformanceStatusText = AddErrorText(s_LibraryConformance_CalleeRenumberingNotPossible, libraryConformanceStatusText);
                }
            }

            return libraryConformanceStatusText;
        }

        private string CheckHasRegisterOrMemoryIndirectAndUpdateStatus(LibraryConformanceProviderBase libraryConformanceProvider, string libraryConformanceStatusText)
        {
            if ((libraryConformanceProvider is CodeBlockLibraryConformanceProvider) && (((CodeBlockLibraryConformanceProvider)libraryConformanceProvider).HasRegisterOrMemoryIndirectAccess))
            {
                if (this.IECPLObject.IsKnowHowProtected)
                {
                    libraryConformanceStatusText = AddErrorText(s_LibraryConformance_RegisterOrMemoryIndirectAccess, libraryConformanceStatusText);
                }
            }

            return libraryConformanceStatusText;
        }

        private string CheckHasErroneousSupervisionAndUpdateStatus(LibraryConformanceProviderBase libraryConformanceProvider, string libraryConformanceStatusText)
        {
            if ((libraryConformanceProvider is CodeBlockLibraryConformanceProvider) && ((CodeBlockLibraryConformanceProvider)libraryConformanceProvider).HasErroneousSupervision)
            {
                libraryConformanceStatusText = AddErrorText(s_LibraryConformance_ErroneousSupervision, libraryConformanceStatusText);
            }

            return libraryConformanceStatusText;
        }

        #endregion CheckFieldButLibraryConformantFormDependency

        #region status text functions
        private string AddErrorText(string resourceID, string originalText)
        {
            // A null originalText concatenates as empty, so the first appended line needs no
            // special case.
            return originalText + GetErrorText(resourceID) + "\r\n";
        }

        private string AddWarningText(string resourceID, string originalText)
        {
            return originalText + GetWarningText(resourceID) + "\r\n";
        }

        private string GetErrorText(string resourceID)
        {
            // Example: prefix "Error" and resource "X" give "Error X".
            return this.ErrorTextPrefix + " " + GetResourceText(resourceID);
        }

        private string GetWarningText(string resourceID)
        {
            return this.WarningTextPrefix + " " + GetResourceText(resourceID);
        }

        private string WarningTextPrefix
        {
            get
            {
                return PropertyAdapterCommon.GetMenuString("LibraryConformance_Warning");
            }
        }

        private string ErrorTextPrefix
        {
            get
            {
                return PropertyAdapterCommon.GetMenuString("LibraryConformance_Error");
            }
        }

        private static string GetResourceText(string resourceID)
        {
            return PropertyAdapterCommon.GetMenuString(resourceID);
        }
        #endregion
    }
}
