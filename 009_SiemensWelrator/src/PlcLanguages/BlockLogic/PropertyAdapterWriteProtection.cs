using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Basics.Extension;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Openness.ObjectModel;
using Siemens.Automation.Openness.ObjectModel.DataExchange;
using Siemens.Automation.UI.Controls.PropertyGrid;
using Siemens.Welrator.Lang.Common.Interfaces;
using Siemens.Welrator.Lang.BlockLogic;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic.AttributeSecurity;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;


namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// class for write protection property adapters
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    internal class PropertyAdapterWriteProtection : TypeConverter, IPropertyAdapterExtend, IPropertyAdapter, IServiceProvider, IDynamicAttribute, IAttributeSimple, IAttributeServiceProvider, IAttributeDataExchangeService, IDataExchangeTypeConverter, IPropertyDefaultValue
    {
        #region Constants

        /// <summary>
        /// This name is also the key of the expando attribute read in PropertyValue. Renaming it
        /// changes which stored attribute is read, not just the displayed property.
        /// </summary>
        internal const string c_WriteProtectionPropertyName = "WriteProtection";
        internal const string c_WriteProtectionTextPropertyName = "WriteProtectionText";
        internal const string c_WriteProtectionPasswordButtonPropertyName = "WriteProtectionPasswordButton";

        #endregion

        #region Fields

        /// <summary>
        /// cached core object of this PropertyAdapter
        /// </summary>
        private readonly ICoreObject m_CoreObject;

        /// <summary>
        /// the type converter
        /// </summary>
        private TypeConverter m_TypeConverter;

        /// <summary>
        /// indicates whether the property is read-only independent of the protection level
        /// </summary>
        private readonly bool m_ReadOnly;

        /// <summary>
        /// the property name
        /// </summary>
        private readonly string m_PropertyName;

        /// <summary>
        /// the property type
        /// </summary>
        private readonly Type m_PropertyType;

        /// <summary>
        /// the access prefix
        /// </summary>
        private string m_AccessPrefix = "PlcLanguages.BlockLogic.CodeBlock";

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyAdapterWriteProtection"/> class.
        /// </summary>
        /// <param name="coreObject">The core object of the visualized object.</param>
        /// <param name="propertyName">The name must be "WriteProtection", "WriteProtectionText" or "WriteProtectionPasswordButton".</param>
        /// <param name="propertyType">The type of supported properties.</param>
        /// <param name="readOnly">if set to <c>true</c> the property is ReadOnly independant of the protection level.</param>
        /// <exception cref="System.ArgumentException">propertyName must be "WriteProtection", "WriteProtectionText" or "WriteProtectionPasswordButton"</exception>
        public PropertyAdapterWriteProtection(ICoreObject coreObject, string propertyName, Type propertyType, bool readOnly)
        {
            // Only these three names are accepted, and m_PropertyName is readonly. The default
            // branches of the later switches therefore cannot be reached through this constructor.
            if (propertyName != c_WriteProtectionPropertyName
                && propertyName != c_WriteProtectionTextPropertyName
                && propertyName != c_WriteProtectionPasswordButtonPropertyName)
            {
                throw new ArgumentException("Argument: propertyName. " + propertyName + " property is not supported.");
            }

            // coreObject is not checked for null. Almost every member dereferences it, so callers
            // must pass a valid object.
            m_CoreObject = coreObject;
            m_PropertyName = propertyName;
            m_PropertyType = propertyType;
            m_ReadOnly = readOnly;
        }

        #endregion

        #region IPropertyAdapter member

        /// <summary>
        /// Gets a value indicating whether this instance is browsable at design time as part of a <see cref="T:Siemens.Automation.Basics.DataBinding.IPropertyValueProvider"/>.
        /// </summary>
        public bool Browsable => true;

        /// <summary>
        /// Checks whether the property is readonly or not.
        /// </summary>
        public bool Enable
        {
            get
            {
                switch (m_PropertyName)
                {
                    case c_WriteProtectionPropertyName:
                        {
                            // The check box is editable only when a write-protection password is
                            // already defined. Without one it stays disabled, while the status
                            // text and the password button follow ReadOnly alone.
                            return ReadOnly == false && ((IBlockInternal)Block).CurrentWriteProtectionState.WriteProtectionPasswordDefined;
                        }
                    case c_WriteProtectionTextPropertyName:
                    case c_WriteProtectionPasswordButtonPropertyName:
                        {
                            return ReadOnly == false;
                        }
                    default:
                        {
                            throw new NotImplementedException("Not implemented for " + m_PropertyName + " property.");
                        }
                }
            }
        }

        /// <summary>
        /// Gets the name of the property.
        /// </summary>
        public string PropertyName => m_PropertyName;

        /// <summary>
        /// Gets the owner of the property.
        /// </summary>
        public object PropertyOwner => m_CoreObject;

        /// <summary>
        /// Gets the type of the property.
        /// </summary>
        public Type PropertyType => m_PropertyType;

        /// <summary>
        /// Gets or sets the property value.
        /// </summary>
        public object PropertyValue
        {
            get
            {
                switch (m_PropertyName)
                {
                    case c_WriteProtectionPropertyName:
                        {
                            var infoAttributes = m_CoreObject.GetAttributeSet(typeof(IExpandoInformationData)) as IGenericAttributeSet;
                            // Only an explicit true counts as protected. A missing expando
                            // attribute set or a null attribute value both read as false, so the
                            // result is always a plain bool.
                            return infoAttributes != null && infoAttributes.GetAttribute<bool?>(c_WriteProtectionPropertyName) == true;
                        }
                    case c_WriteProtectionTextPropertyName:
                        {
                            // Text for WriteProtection check box
                            if (!((IBlockInternal)Block).CurrentWriteProtectionState.WriteProtectionPasswordDefined)
                            {
                                // The text reflects whether a password exists, not whether
                                // protection is switched on. A block with a password but
                                // protection off still shows the defined text.
                                return PropertyAdapterCommon.GetMenuString("WriteProtectionPasswordUndefined");
                            }

                            return PropertyAdapterCommon.GetMenuString("WriteProtectionPasswordDefined");
                        }
                    case c_WriteProtectionPasswordButtonPropertyName:
                        {
                            // The button carries no value of its own; it only needs to appear in
                            // the grid.
                            return null;
                        }
                    default:
                        {
                            throw new NotImplementedException("Not implemented for " + m_PropertyName + " property.");
                        }
                }
            }

            set
            {
                // Values are never written directly. The change goes to the command processor as a
                // set-property command for this adapter, so it becomes part of the undoable
                // command flow.
                WorkingContextExtensionFacade.Instance.GetCommonService<ICommandProcessor>(WorkingContext).ExecuteSetPropertyCommand(this, value);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the value of this property is readonly.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                // The constructor flag, a read-only context, system objects, know-how protection
                // and locked library instances all make every adapter read-only. Block is
                // dereferenced here, so the core object must resolve to an IBlock once the earlier
                // checks are false.
                return m_ReadOnly || m_CoreObject.Context.IsReadOnly || IECPLObject.IsSystem ||
                       Block.IsKnowHowProtected || IECPLObject.IsLockedInstanceOfLibraryUserType;
            }
        }

        /// <summary>
        /// Gets the type converter for the property.
        /// </summary>
        public TypeConverter TypeConverter => m_PropertyName == c_WriteProtectionPropertyName ? this : TypeDescriptor.GetConverter(PropertyType);

        /// <summary>
        /// Gets the type editor for the property.
        /// </summary>
        public object TypeEditor => null;

        /// <summary>
        /// Occurs when [property changed].
        /// </summary>
        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged;

        #endregion

        #region IAttributeService member

        /// <summary>
        /// Gets the access type of the attribute.
        /// </summary>
        DataExchangeAttributeAccess IAttributeDataExchangeService.Access => DataExchangeAttributeAccess.ReadWrite;

        /// <summary>
        /// Gets the type converter of the attribute.
        /// </summary>
        TypeConverter IDataExchangeTypeConverter.TypeConverter => m_TypeConverter;

        /// <summary>
        /// Gets the attribute name including prefix.
        /// </summary>
        public string PropertyAdapterName
        {
            get
            {
                if (m_PropertyName == c_WriteProtectionPropertyName)
                {
                    // Only the WriteProtection adapter takes part in data exchange. For the text
                    // and button adapters these members throw instead of returning a value.
                    return "PlcLanguages.BlockLogic.CodeBlock.WriteProtection";
                }

                throw new NotImplementedException("Not implemented for " + m_PropertyName + " property.");
            }
        }

        /// <summary>
        /// Gets the attribute name without prefix.
        /// </summary>
        public string Name
        {
            get
            {
                if (m_PropertyName == c_WriteProtectionPropertyName)
                {
                    // The data-exchange name differs from the panel property name
                    // "WriteProtection". External exchange sees the attribute as IsWriteProtected.
                    return "IsWriteProtected";
                }

                throw new NotImplementedException("Not implemented for " + m_PropertyName + " property.");
            }
        }

        /// <summary>
        /// Gets the read publication provider.
        /// </summary>
        public IPublicationProvider ReadPublicationProvider
        {
            get
            {
                if (m_PropertyName == c_WriteProtectionPropertyName)
                {
                    return PublicationProvider.PublishedDataExchange;
                }

                throw new NotImplementedException("Not implemented for " + m_PropertyName + " property.");
            }
        }

        /// <summary>
        /// Gets the write publication provider.
        /// </summary>
        public IPublicationProvider WritePublicationProvider
        {
            get
            {
                if (m_PropertyName == c_WriteProtectionPropertyName)
                {
                    // Reading is published to data exchange, but writing goes through the system
                    // provider only.
                    return PublicationProvider.SystemDataExchange;
                }

                throw new NotImplementedException("Not implemented for " + m_PropertyName + " property.");
            }
        }

        #endregion

        #region IAttributeSimple member

        /// <summary>
        /// Gets the supported SimpleType.
        /// </summary>
        public IEnumerable<Type> SimpleTypes => new[] { PropertyType };

        #endregion

        #region IAttributeVolatile member

        /// <summary>
        /// Gets the attribute name including prefix.
        /// </summary>
        public string DynamicAttributeNameWithPrefix
        {
            get
            {
                if (m_PropertyName == c_WriteProtectionPropertyName)
                {
                    return "PlcLanguages.BlockLogic.CodeBlock.WriteProtection";
                }

                throw new NotImplementedException("Not implemented for " + m_PropertyName + " property.");
            }
        }

        /// <summary>
        /// Determines whether the attribute is volatile, meaning it is part of the provider infrastructure and not persistent.
        /// </summary>
        /// <remarks>
        /// Dynamic attributes are only semi-volatile, i.e. they can be persistent.
        /// </remarks>
        public bool IsDynamicAttribute(string attributeName)
        {
            // attributeName is ignored. The answer depends only on which adapter this is and on
            // whether the block is currently write-protectable, so it can change while the adapter
            // lives.
            return m_PropertyName == c_WriteProtectionPropertyName && ((IBlockInternal)Block).CurrentWriteProtectionState.WriteProtectable;
        }

        #endregion

        #region DataExchange member

        /// <summary>
        /// Sets the type converter.
        /// </summary>
        /// <param name="typeConverter">The type converter.</param>
        public void SetTypeConverter(TypeConverter typeConverter)
        {
            // This converter serves only IDataExchangeTypeConverter and stays null until it is set
            // here. The property grid uses the TypeConverter property instead.
            m_TypeConverter = typeConverter;
        }

        #endregion

        #region IAttributeServiceProvider member

        /// <summary>
        /// Gets the service.
        /// </summary>
        /// <typeparam name="T">The service type.</typeparam>
        /// <returns>The service.</returns>
        T IAttributeServiceProvider.GetService<T>()
        {
            // Unlike GetService(Type), which returns null for unknown types, this throws
            // NotSupportedException when the adapter does not implement T.
            var result = this as T;
            if (result == null)
            {
                throw new NotSupportedException(string.Format("Service '{0}' not supported.", typeof(T)));
            }

            return result;
        }

        #endregion

        #region IAttributeService member

        /// <summary>
        /// Gets the attribute caption.
        /// </summary>
        public MultiLanguageString Caption => new MultiLanguageString(string.Empty);

        /// <summary>
        /// Gets or sets the access prefix.
        /// </summary>
        public string AccessPrefix
        {
            get
            {
                // The default prefix equals the leading part of PropertyAdapterName. With the
                // default, IsAccessValid accepts "PlcLanguages.BlockLogic.CodeBlock".
                return m_AccessPrefix;
            }

            set
            {
                m_AccessPrefix = value;
            }
        }

        /// <summary>
        /// Fires the property changed event.
        /// </summary>
        /// <param name="eventArgs">The event arguments.</param>
        public void FirePropertyChangedEvent(PropertyAdapterUpdateEventArgs eventArgs = null)
        {
            // Callers that pass no arguments raise a generic visualization-changed update. Nothing
            // is raised when no handler is attached.
            PropertyChanged?.Invoke(this, eventArgs ?? PropertyAdapterCommon.VisualizationChangedUpdateArgs);
        }

        /// <summary>
        /// Determines whether the specified access prefix is valid.
        /// </summary>
        /// <param name="accessPrefix">The access prefix.</param>
        /// <returns>
        /// true if the specified access prefix is valid; otherwise,  false.
        /// </returns>
        public bool IsAccessValid(string accessPrefix)
        {
            // Null or empty prefixes throw rather than return false. Any other prefix must match
            // m_AccessPrefix exactly; the comparison is case-sensitive and ordinal.
            if (string.IsNullOrEmpty(accessPrefix))
            {
                throw new ArgumentNullException("accessPrefix", "The parameter 'accessPrefix' can not be null or empty!");
            }

            return m_AccessPrefix == accessPrefix;
        }

        /// <summary>
        /// Validates the attribute on compile.
        /// </summary>
        /// <param name="feedbackContext">The feedback context.</param>
        /// <param name="message">The detail message of the validation.</param>
        /// <returns>
        /// True if the attribute is valid, otherwise false.
        /// </returns>
        public bool ValidateOnCompile(IFeedbackContext feedbackContext, out IMessageCell message)
        {
            if (feedbackContext == null)
            {
                throw new ArgumentNullException("feedbackContext", "The parameter 'accessPrefix' can not be null!");
            }

            // No compile-time check applies to this attribute, so validation always succeeds
            // without a message.
            message = null;
            return true;
        }

        #endregion

        #region IPropertyDefaultValue member

        /// <summary>
        /// Gets a value indicating whether the property value has default value.
        /// </summary>
        /// <remarks>
        /// This is not the transient backup value but the constructor value when the object was created for the first time.
        /// </remarks>
        public bool IsDefaultValue
        {
            get
            {
                if (m_PropertyName == c_WriteProtectionPropertyName)
                {
                    // The default state is unprotected: false counts as default and true does not.
                    // The cast relies on PropertyValue returning a bool for this property name.
                    return !(bool)PropertyValue;
                }

                throw new NotImplementedException("Not implemented for " + m_PropertyName + " property.");
            }
        }

        #endregion

        #region Windows member

        /// <summary>
        /// Gets the service object of the specified type.
        /// </summary>
        /// <param name="serviceType">The type of service object to get.</param>
        /// <returns>The service object.</returns>
        public object GetService(Type serviceType)
        {
            if (null == serviceType)
            {
                throw new ArgumentNullException("serviceType", "The parameter 'serviceType' can not be null!");
            }

            // Only these three interfaces are served from this adapter. Every other type,
            // including the data-exchange interfaces, gets null here.
            if (serviceType == typeof(IPropertyAdapter) || serviceType == typeof(IPropertyAdapterExtend)
                                                        || serviceType == typeof(IPropertyDefaultValue))
            {
                return this;
            }

            return null;
        }

        /// <summary>
        /// Converts the given value object to the specified type, using the specified context and culture information.
        /// </summary>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext" /> that provides a format context.</param>
        /// <param name="culture">A <see cref="T:System.Globalization.CultureInfo" />. If null is passed, the current culture is assumed.</param>
        /// <param name="value">The <see cref="T:System.Object" /> to convert.</param>
        /// <param name="destinationType">The <see cref="T:System.Type" /> to convert the <paramref name="value" /> parameter to.</param>
        /// <returns>
        /// An <see cref="T:System.Object" /> that represents the converted value.
        /// </returns>
        /// <exception cref="T:System.ArgumentNullException">The <paramref name="destinationType" /> parameter is null.</exception>
        /// <exception cref="T:System.NotSupportedException">The conversion cannot be performed.</exception>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) =>
            PropertyAdapterHelper.ConvertBoolYesNo(context, culture, value, destinationType, base.ConvertTo);

        /// <summary>
        /// Returns whether this converter can convert an object of the given type to the type of this converter, using the specified context.
        /// </summary>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext" /> that provides a format context.</param>
        /// <param name="sourceType">A <see cref="T:System.Type" /> that represents the type you want to convert from.</param>
        /// <returns>
        /// true if this converter can perform the conversion; otherwise, false.
        /// </returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Strings are always reported as convertible, so the grid accepts typed text. Whether
            // that text is understood is decided in ConvertFrom.
            if (sourceType == typeof(string))
            {
                return true;
            }

            return base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// Converts the given value to the type of this converter, using the specified context and culture information.
        /// </summary>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext" /> that provides a format context.</param>
        /// <param name="culture">The <see cref="T:System.Globalization.CultureInfo" /> to use as the current culture.</param>
        /// <param name="value">The <see cref="T:System.Object" /> to convert.</param>
        /// <returns>
        /// An <see cref="T:System.Object" /> that represents the converted value.
        /// </returns>
        /// <exception cref="T:System.NotSupportedException">
        /// The conversion cannot be performed.
        /// </exception>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // A null result means the helper could not turn the value into the property type, so
            // the base converter gets the value.
            var converted = PropertyAdapterHelper.ConvertBoolYesNo(value, PropertyType);

            if (converted != null)
            {
                return converted;
            }

            return base.ConvertFrom(context, culture, value);
        }

        #endregion

        #region Private SetPropertyCommand

        /// <summary>
        /// Sets the property value without command.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <exception cref="BlockLogicException">The property is readonly.</exception>
        /// <exception cref="NotImplementedException">Not implemented for this property</exception>
        public void SetValueWithoutCommand(object value)
        {
            // The read-only check runs before the name check. A read-only adapter therefore throws
            // BlockLogicException whichever supported name it has.
            if (ReadOnly)
            {
                throw new BlockLogicException("The property " + m_PropertyName + " is read-only and must not be modified!");
            }

            switch (m_PropertyName)
            {
                case c_WriteProtectionPropertyName:
                case c_WriteProtectionTextPropertyName:
                case c_WriteProtectionPasswordButtonPropertyName:
                    break;

                default:
                    {
                        throw new NotImplementedException("Not implemented for " + m_PropertyName + " property.");
                    }
            }
        }
        #endregion

        #region private

        /// <summary>
        /// Gets the WorkingContext
        /// </summary>
        private IWorkingContext WorkingContext
        {
            get
            {
                return m_CoreObject.GetWorkingContext();
            }
        }

        /// <summary>
        /// Gets the Block instance
        /// </summary>
        private IBlock Block
        {
            get { return IECPLObject as IBlock; }
        }

        /// <summary>
        /// Gets the AttributeSecurity object
        /// </summary>
        protected IAttributeSecurity AttributeSecurity
        {
            get
            {
                return
                    WorkingContextExtensionFacade.Instance.TryLoadDlc<IAttributeSecurity>(
                        WorkingContext,
                        "PlcLanguages.BlockLogic.AttributeSecurity");
            }
        }

        /// <summary>
        /// Gets the IECPLObject from a core object
        /// </summary>
        private IIECPLObject IECPLObject
        {
            get
            {
                // Resolved anew on each access, so ReadOnly and the write-protection state always
                // reflect the object's current state.
                return IecplUtilities.GetIECPLObject(m_CoreObject);
            }
        }
        #endregion
    }
}
