using DatablockType = Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType;
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using System;
    using System.ComponentModel;
    using System.Globalization;

    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.Command.Implementation;
    using Siemens.Welrator.PlcLanguages.Utilities;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

    /// <summary>
    /// Property Adapter for Retentivity
    /// </summary>
    internal sealed class PropertyAdapterRetentivity : PropertyAdapterCommon, IPropertyValidateValue, IPropertyAdapterExtend
    {
        /// <summary>
        /// RetentivityAttributeName
        /// </summary>
        private const string s_RetentivityAttributeName = "Retentivity";

        /// <summary>
        /// Retain key for Multilanguage string
        /// </summary>
        private const string s_RetainKey = "Retain";

        /// <summary>
        /// NonRetain key for Multilanguage string
        /// </summary>
        private const string s_NonRetainKey = "NonRetain";

        /// <summary>
        /// Default key for Multilanguage string
        /// </summary>
        private const string s_DefaultKey = "Default";

        /// <summary>
        /// Backing field for property AccessPrefix
        /// </summary>
        private string m_AccessPrefix;

        /// <summary>
        /// Backing field for property Caption
        /// </summary>
        private MultiLanguageString m_Caption;

        /// <summary>
        /// Backing field for retainNonRetainDefault standard value
        /// </summary>
        private StandardValuesCollection m_RetainNonRetainDefault_RetainSetting;

        /// <summary>
        /// Retain NonRetain standard value collection (Retain, NonRetain)        
        /// </summary>
        private StandardValuesCollection m_RetainNonRetain_RetainSetting;

        /// <summary>
        /// Backing field for EmptyRetainSetting 
        /// </summary>
        private StandardValuesCollection m_EmptyRetainSetting;

        /// <summary>
        /// Gets RetainNonRetainDefault_RetainSetting (Retain, NonRetain, Default)
        /// Lazy loaded property
        /// </summary>
        private StandardValuesCollection RetainNonRetainDefault_RetainSetting
        {
            get
            {
                if (null == this.m_RetainNonRetainDefault_RetainSetting)
                {
                    // The three choices are created once per adapter and reused, so every call
                    // returns the same collection instance; the keys resolve through the
                    // PropertiesNames resource, so the shown text follows the UI language.
                    MultiLanguageString[] values = new MultiLanguageString[] {
                        new MultiLanguageString(s_RetainKey, typeof(Siemens.Welrator.PlcLanguages.BlockLogic._Resource.PropertiesNames)),
                        new MultiLanguageString(s_NonRetainKey, typeof(Siemens.Welrator.PlcLanguages.BlockLogic._Resource.PropertiesNames)),
                        new MultiLanguageString(s_DefaultKey, typeof(Siemens.Welrator.PlcLanguages.BlockLogic._Resource.PropertiesNames)) };
                    // Order matters to the drop-down: Retain, NonRetain, Default is the order
                    // shown to the user.
                    this.m_RetainNonRetainDefault_RetainSetting = new StandardValuesCollection(values);
                }
                return this.m_RetainNonRetainDefault_RetainSetting;
            }
        }

        /// <summary>
        /// Gets RetainNonRetain_RetainSetting (Retain, NonRetain)
        /// Lazy loaded property
        /// </summary>
        private StandardValuesCollection RetainNonRetain_RetainSetting
        {
            get
            {
                if (null == this.m_RetainNonRetain_RetainSetting)
                {
                    // Same as the three-value list but without Default, offered where the block
                    // does not use only symbolic access.
                    MultiLanguageString[] values = new MultiLanguageString[] {
                        new MultiLanguageString(s_RetainKey, typeof(Siemens.Welrator.PlcLanguages.BlockLogic._Resource.PropertiesNames)),
                        new MultiLanguageString(s_NonRetainKey, typeof(Siemens.Welrator.PlcLanguages.BlockLogic._Resource.PropertiesNames))  };
                    this.m_RetainNonRetain_RetainSetting = new StandardValuesCollection(values);
                }
                return this.m_RetainNonRetain_RetainSetting;
            }
        }

        /// <summary>
        /// Gets EmptyRetainSetting (empty string)
        /// Lazy loaded property
        /// </summary>
        private StandardValuesCollection EmptyRetainSetting
        {
            get
            {
                if (null == this.m_EmptyRetainSetting)
                {
                    // A single blank entry, so a code block without only symbolic access gets a
                    // drop-down with nothing to choose besides the empty text.
                    MultiLanguageString[] values = new MultiLanguageString[] { new MultiLanguageString(string.Empty) };
                    this.m_EmptyRetainSetting = new StandardValuesCollection(values);
                }
                return this.m_EmptyRetainSetting;
            }
        }

        /// <summary>
        /// UpdateAllEventArgs
        /// </summary>
        private readonly PropertyAdapterUpdateEventArgs UpdateAllEventArgs = new PropertyAdapterUpdateEventArgs() { PropertyChangedReason = PropertyChangedReason.All, UpdateControlState = true };

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="coreObject">coreObject</param>
        /// <param name="readOnly">readOnly</param>
        public PropertyAdapterRetentivity(ICoreObject coreObject, bool readOnly)
            : base(coreObject, s_RetentivityAttributeName, readOnly)
        {
            // Prefix that identifies this attribute for dynamic attribute access; it can be
            // replaced through AccessPrefix.
            this.m_AccessPrefix = "PlcLanguages.BlockLogic.Block";
        }

        #region PropertyAdapterCommon Members
        #region IPropertyAdapter Members

        /// <summary>
        /// Represents the localized description
        /// </summary>
        public MultiLanguageString Caption
        {
            // This assigns null to the backing field and returns it, so the caption is always
            // null.
            get { return this.m_Caption = null; }
        }

        /// <summary>
        /// Gets or sets the access prefix for the dynamic attribute
        /// </summary>
        public string AccessPrefix
        {
            get
            {
                return this.m_AccessPrefix;
            }
            set
            {
                this.m_AccessPrefix = value;
            }
        }

        /// <summary>
        /// Gets the value of the property.
        /// The caller has to check the type of the return value.
        /// </summary>
        public object PropertyValue
        {
            get
            {
                // Only blocks on a Plus PLC carry the expando retentivity attribute; any other
                // object, or a non-block, yields null rather than an error.
                IBlockInternal blockInternal = this.IECPLObject as IBlockInternal;
                if (null != blockInternal && blockInternal.PLC.IsPlusPLC)
                {
                    // Assumes every IBlockInternal on a Plus PLC also implements
                    // IExpandoAttributeAccess; if one does not, the cast gives null and the next
                    // line throws.
                    IExpandoAttributeAccess attributeAccess = blockInternal as IExpandoAttributeAccess;
                    return attributeAccess.GetExpandoBlockAttribute(s_RetentivityAttributeName);
                }
                return null;
            }
            set
            {
                // Writes are limited to Plus code blocks and Plus data blocks; any other object
                // throws before a command is created.
                if (!(this.IECPLObject is IPlusCodeBlock || this.IECPLObject is IPlusDataBlock))
                {
                    throw new BlockLogicException("PlusCodeBlock and DataBlock supported for Retentivity!");
                }
                // The change goes through the command processor, so it is undoable and recorded,
                // unlike SetValueWithoutCommand.
                this.CommandProcessor.ExecuteSetPropertyCommand(this, value, new ICoreObject[] { this.CoreObject });
            }
        }

        /// <summary>
        /// Optional TypeConverter for value binding
        /// </summary>
        public TypeConverter TypeConverter
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Creates the editor for editing of item's values
        /// </summary>
        public object TypeEditor
        {
            get
            {
                return TypeDescriptor.GetEditor(typeof(MultiLanguageString), typeof(System.Drawing.Design.UITypeEditor));
            }
        }

        /// <summary>
        /// PropertyAdapter is readonly
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                // A read-only context or an online object blocks editing before the library check
                // is made.
                if (this.CoreObject.Context.IsReadOnly || this.CoreObject.IsOnlineObject())
                {
                    return true;
                }
                // Objects inside a library are also read-only here.
                if (IecplUtilities.IsInsideLibaryEnvironment(this.CoreObject))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// PropertyAdapter is browsable
        /// </summary>
        public bool Browsable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// PropertyAdapter is enabled
        /// </summary>
        public bool Enable
        {
            get
            {
                IIECPLObject iecplObject = this.IECPLObject;
                // Online blocks and blocks the user made read-only are disabled first; this
                // assumes IECPLObject is not null, otherwise it throws.
                if (iecplObject is IOnlineBlock || iecplObject.ObjectState.IsUserReadOnly)
                {
                    return false;
                }

                // Hardware interface blocks are disabled unless they use only symbolic access.
                if (!iecplObject.OnlySymbolicAccess && (iecplObject.Blocktype == BlockClass.HardwareInterface))
                {
                    return false;
                }

                // handling for plus data block
                //  - optimizable data block is not possible to parameterize the retain attribute 
                //  - DB on SFB is also not possible to parameterize the retain attribute 
                IPlusDataBlock dataBlock = iecplObject as IPlusDataBlock;
                // Only data blocks have a source object; for code blocks sourceObject stays null
                // and the check below is skipped.
                IIECPLObject sourceObject = (null != dataBlock) ? dataBlock.SourceObject : null;
                if (null != sourceObject)
                {
                    // A DB derived from an SFB, or from a source that uses only symbolic access,
                    // inherits its retentivity and cannot be set here.
                    if (sourceObject.Blocktype == BlockClass.SFB || sourceObject.OnlySymbolicAccess)
                    {
                        return false;                                               
                    }
                }

                if (null != dataBlock)
                {
                    // Optimized data blocks are disabled even when the source checks above passed.
                    if (dataBlock.DatablockType.Type == DatablockType.OptimizedDatablock)
                    {
                        return false;
                    }
                }
                return true;
            }
        }
        #endregion

        #region IPropertyDesignInfo Members
        /// <summary>
        /// Gets the name of the property, which is described by the associated property adapter.
        /// </summary>
        public string PropertyName
        {
            get
            {
                return s_RetentivityAttributeName;
            }
        }

        /// <summary>
        /// Gets the owner object of the property, which is described by the associated property adapter.
        /// </summary>
        public object PropertyOwner
        {
            get
            {
                return this.CoreObject;
            }
        }

        /// <summary>
        /// Gets the type of the property, which is described by the associated property adapter.
        /// </summary>
        public Type PropertyType
        {
            get
            {
                return typeof(string);
            }
        }
        #endregion IPropertyDesignInfo Members

        /// <summary>
        /// Gets the service which corresponds to the specified type.
        /// </summary>
        /// <param name="serviceType">Service type.</param>
        /// <returns>The service object, or null if the service is not available.</returns>
        public object GetService(Type serviceType)
        {
            // Both service types map to this same instance; any other type returns null.
            if (serviceType == typeof(IPropertyAdapter))
            {
                return this;
            }

            if (serviceType == typeof(IPropertyValidateValue))
            {
                return this;
            }
            return null;
        }

        /// <summary>
        /// Checks that the value is valid in respect to the actual (ValidationRule) check.
        /// </summary>
        /// <param name="inputValue">inputValue</param>
        /// <param name="typeContext">typeContext</param>
        /// <param name="cultureInfo">cultureInfo</param>
        /// <param name="errorInfo">errorInfo</param>
        /// <returns>true if value is valid</returns>
        public bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // Every input is accepted; the choice is limited by GetStandardValues instead.
            return true;
        }

        /// <summary>
        /// Is attribute access valid
        /// </summary>
        /// <param name="accessPrefix">accessPrefix</param>
        public bool IsAccessValid(string accessPrefix)
        {
            return true;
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

        /// <summary>
        /// Set Value Without Command
        /// </summary>
        /// <param name="value">value</param>
        public void SetValueWithoutCommand(object value)
        {
            ((IPropertyDirectAccess)this.IECPLObject).SetValueWithoutCommand(s_RetentivityAttributeName, value);
        }

		/// <summary>
		/// Fire PropertyChangedEvent
		/// </summary>
		/// <param name="eventArgs">eventArgs</param>
        public void FirePropertyChangedEvent(PropertyAdapterUpdateEventArgs eventArgs = null)
        {
        }

        /// <summary>
        /// Enabling the property pane to call GetStandardValues
        /// </summary>
        /// <param name="context">context</param>
        /// <returns>return true if enable StandardValues occur.</returns>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            // Always true, so the grid shows a drop-down built from GetStandardValues.
            return true;
        }

        /// <summary>
        /// Provides standard values for human readable controls (combobox, listbox) based on <see cref="StandardValuesCollection"/>.
        /// </summary>
        /// <param name="context">context</param>
        /// <returns>returns StandardValues</returns>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // The choices depend on the block kind and on whether access is only symbolic; Default
            // is offered only where it is.
            IPlusDataBlock blockData = this.IECPLObject as IPlusDataBlock;  // datablocks
            if (null != blockData)
            {
                IIECPLObject sourceObject = blockData.SourceObject;
                // For an instance DB the source object's access mode decides the list, not the
                // DB's own.
                if (null != sourceObject)
                {
                    // Without only symbolic access, Default is not offered: only Retain or
                    // NonRetain.
                    if (!sourceObject.OnlySymbolicAccess)
                    {
                        return this.RetainNonRetain_RetainSetting;
                    }
                    else
                    {
                        return this.RetainNonRetainDefault_RetainSetting;    
                    }
                }
                else  // sourceObject == null
                {
                    // A DB with no source object uses its own access mode with the same rule.
                    if (!blockData.OnlySymbolicAccess)
                    {
                        return this.RetainNonRetain_RetainSetting;
                    }
                    else
                    {
                        return this.RetainNonRetainDefault_RetainSetting;  
                    }
                }
            }
            else if (!this.IECPLObject.OnlySymbolicAccess)
            {
                return this.EmptyRetainSetting;
            }
            else
            {
                // A non-DB with only symbolic access gets all three choices.
                return this.RetainNonRetainDefault_RetainSetting;
            }
        }

        /// <summary>
        /// Returns if the object can be converted to the specified type.
        /// </summary>
        /// <param name="context">context</param>
        /// <param name="destinationType">destinationType</param>
        /// <returns>flag to be returned</returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            bool canConvert = false;
            if (destinationType == typeof(MultiLanguageString))
            {
                canConvert = true;
            }
            else if (destinationType == typeof(string))
            {
                canConvert = true;
            }
            return canConvert;
        }

        /// <summary>        
        /// Returns if an object of the specified type sourceType can be converted into an instance of this class.
        /// </summary>
        /// <param name="context">context</param>
        /// <param name="sourceType">sourceType</param>
        /// <returns>flag to be returned</returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            bool canConvert = false;
            // Returns directly; canConvert stays false and is only returned for other types.
            if (sourceType == typeof(MultiLanguageString))
            {
                return true;
            }
            else if (sourceType == typeof(string))
            {
                return true;
            }
            return canConvert;
        }

        /// <summary>
        /// ConvertTo
        /// </summary>
        /// <param name="context">context</param>
        /// <param name="culture">culture</param>
        /// <param name="value">value</param>
        /// <param name="destinationType">destination type</param>
        /// <returns>value</returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Null passes through as null; any other value, including a MultiLanguageString,
            // becomes its ToString text whatever the destination type or culture.
            if (value == null)
            {
                return null;
            }

            return value.ToString();
        }

        /// <summary>
        /// ConvertFrom
        /// </summary>
        /// <param name="context">context.</param>
        /// <param name="culture">culture.</param>
        /// <param name="value">value.</param>
        /// <returns>value.</returns>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Same as ConvertTo: null stays null, anything else becomes a string, so the stored
            // value is always text.
            if (value == null)
            {
                return null;
            }

            return value.ToString();
        }
        #endregion PropertyAdapterCommon Members
    }
}
