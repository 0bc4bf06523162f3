/*
 * Exposes named attributes of a plus data block core object as entries in a property grid, with
 * AttributeName choosing which attribute each adapter instance stands for. Reads dispatch on
 * AttributeName to block attribute getters or block properties. Writes go through
 * CommandProcessor.ExecuteSetPropertyCommand, while SetValueWithoutCommand writes straight through
 * IPropertyDirectAccess. ReadOnly and Enable combine context, library, extension-memory,
 * feature-set and block-kind checks, and the ReadOnly getter can change base.InstanceReadOnly,
 * which Enable then reads. ValidateValue checks the OPC UA and web server values,
 * ValidateOnCompile reuses it to log feedback, and the remaining members map between plain and
 * prefixed attribute names.
 */
using System;
using System.Globalization;
using System.ComponentModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Goto;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.PlcLanguages.BlockLogic._Resource;
using Siemens.Welrator.Lang.Blocks.DOL.Support;
using Siemens.Automation.Openness.ObjectModel;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal.Services;


namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Property handling for all Plus data block attributes of the DOL.
    /// </summary>
    ///  
    sealed internal class PropertyAdapterPlusDataBlock : PropertyAdapterCommon, IPropertyAdapterExtend, IPropertyAdapter, IServiceProvider, IPropertyValidateValue, IPropertyDefaultValue
    {
        #region Members

        /// <summary>
        /// Declared type of the property, used for the editor lookup, for the default converter and
        /// as PropertyType.
        /// </summary>
        private readonly Type m_Type;

        /// <summary>
        /// Optional attribute set type. When it is non-null, its Name is inserted between the
        /// access prefix and the attribute name, and its FullName is accepted as a second access
        /// prefix.
        /// </summary>
        private readonly Type m_AttributeSetType;

        /// <summary>
        /// Built on the first Caption read and kept for the adapter's lifetime.
        /// </summary>
        private MultiLanguageString m_Caption = null;

        /// <summary>
        /// Prefix read by IsAccessValid and DynamicAttributeNameWithPrefix; the AccessPrefix setter
        /// can replace it.
        /// </summary>
        private string m_AccessPrefix = "PlcLanguages.BlockLogic.PlusDataBlock";

        #endregion

        #region CTOR

        /// <summary>
        /// Standard constructor.
        /// </summary>
        ///  
        public PropertyAdapterPlusDataBlock(ICoreObject coreObject, Type attributeSetType, string attributeName, Type type, bool readOnly) : base(coreObject, attributeName, readOnly)
        {
            m_Type = type;
            m_AttributeSetType = attributeSetType;
        }

        #endregion

        #region Method

        /// <summary>
        /// set the value of the PropertyAdapter without creating a new command, to avoid recursive calls
        /// </summary>
        /// <param name="value">value of the property attribute</param>
        public void SetValueWithoutCommand(object value)
        {
            ((IPropertyDirectAccess)IECPLObject).SetValueWithoutCommand(AttributeName, value);
        }

        #endregion

        #region IPropertyAdapter Members

        /// <summary>
        /// Returns whether the property has any meaningful value.
        /// </summary>
        ///  
        public bool ReadOnly
        {
            // Checks run in a fixed order and the first one that hits returns true; otherwise the
            // result is base.InstanceReadOnly, which the OPC UA and web server feature checks
            // below may have just rewritten.
            get
            {
                //Return immediately, if own value is already ReadOnly.
                if (base.AttributeReadOnly)
                {
                    return true;
                }

                // Context and library checks are skipped when the instance is already read-only.
                if (!base.InstanceReadOnly)
                {
                    if (this.CoreObject.Context.IsReadOnly)
                    {
                        return true;
                    }

                    // The library environment check applies only outside Openness mode, so
                    // Openness access is not locked by it.
                    if (!OpnsStaticHelper.IsOpennessModeActive(WorkingContext))
                    {
                        if (IecplUtilities.IsInsideLibaryEnvironment(this.CoreObject))
                        {
                            return true;
                        }
                    }
                }

                // While the block interface's extension memory is active, every attribute except
                // OPC UA accessibility is read-only; the cast throws InvalidCastException if the
                // block interface is not IBLBlockInterfaceInternal.
                if (AttributeName != DynamicAttributesPlusDB.DBAccessibleFromOPCUA)
                {
                    if (((Siemens.Welrator.Lang.PLInternal.BlockInterface.IBLBlockInterfaceInternal)IECPLObject.BlockInterface).IsExtensionMemoryActive)
                    {
                        return true;
                    }
                }

                switch (AttributeName)
                {
                    // Instance DBs for which IsSysLibIDB is true lock Unlinked and write
                    // protection.
                    case "Unlinked":
                    case "IsWriteProtectedInAS":
                        if (OpnsStaticHelper.IsSysLibIDB(IECPLObject))
                        {
                            return true;
                        }
                        break;

                    case DynamicAttributesPlusDB.DBAccessibleFromOPCUA:
                        // Without the feature, InstanceReadOnly is set and then cleared again if
                        // the current value is false, so it stays set only while the value is
                        // true. For example, a true value gives ReadOnly true, and a false value
                        // gives InstanceReadOnly false. This setter call is a side effect of
                        // reading ReadOnly.
                        if (!IECPLObject.PLC.FeatureSetProvider.GetFeatureSet<IInternalFeatureSet>().IsLanguageFeatureSupported(LanguageFeature.InstanceDbOpcUaAvailable))
                        {
                            this.InstanceReadOnly = true;
                            if (this.PropertyValue.Equals(false))
                            {
                                this.InstanceReadOnly = false;
                            }
                        }
                        break;

                    // Same rule as for OPC UA, keyed on the web server accessibility feature.
                    case DynamicAttributesPlusDB.DBAccessibleFromWebserver:
                        if (!IECPLObject.PLC.FeatureSetProvider.GetFeatureSet<IInternalFeatureSet>().IsLanguageFeatureSupported(LanguageFeature.InstanceDbAccessibilityFromWebserver))
                        {
                            this.InstanceReadOnly = true;
                            if (this.PropertyValue.Equals(false))
                            {
                                this.InstanceReadOnly = false;
                            }
                        }
                        break;

                    default:
                        break;
                }

                if (base.AttributeName == "Unlinked" || base.AttributeName == "IsWriteProtectedInAS")
                {
                    // Objects that are not IDataBlock skip the shared DB test.
                    IDataBlock dataBlock = IECPLObject as IDataBlock;
                    if (dataBlock != null)
                    {
                        // A plain shared (global) DB written in the data block language can
                        // never change Unlinked or write protection. Enable applies the
                        // same test to write protection.
                        if ((dataBlock.Technology == Siemens.Welrator.Lang.BlockHandling.DOLExternal.DataBlockTechnology.DB) &&
                            (dataBlock.Language == Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage.DB) &&
                            (dataBlock.DatablockType.Type == Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.SharedDB))
                        {
                            return true;
                        }
                    }
                }

                // Reached only when no check above returned true.
                return base.InstanceReadOnly;
            }
        }

        /// <summary>
        /// Returns the editor type appropriate to the property type
        /// </summary>
        ///  
        public object TypeEditor
        {
            get
            {
                // TypeDescriptor.GetEditor returns null when no UITypeEditor is registered for
                // m_Type.
                return TypeDescriptor.GetEditor(m_Type, typeof(System.Drawing.Design.UITypeEditor));
            }
        }

        /// <summary>
        /// Get/Set the value of a block attribute.
        /// </summary>
        /// 
        public object PropertyValue
        {
            // Names without a case below return null.
            get
            {
                object propertyValue = null;

                // Direct cast, so an object that is not IPlusDataBlock throws InvalidCastException
                // here.
                IPlusDataBlock block = (IPlusDataBlock)IECPLObject;

                switch (AttributeName)
                {
                    case "IsWriteProtectedInAS":
                        // Write protection reads the WRITE_PROTECTED block attribute, and Unlinked
                        // reads XREF_BACKUP.
                        propertyValue = block.GetBlockAttribute(Siemens.Welrator.PlcLanguages.PLInterface.BlockAttribute.WRITE_PROTECTED);
                        break;

                    case "Unlinked":
                        propertyValue = block.GetBlockAttribute(Siemens.Welrator.PlcLanguages.PLInterface.BlockAttribute.XREF_BACKUP);
                        break;

                    case "ToFB_IDB":
                        propertyValue = block.GetBlockAttribute(Siemens.Welrator.PlcLanguages.PLInterface.BlockAttribute.TO_FB_IDB);
                        break;

                    case "LoadMemoryRequirement":
                        // Memory values are strings: a length of 1024 becomes "1024 Bytes", a
                        // negative length becomes "n.a.", and "---" is returned when IsSupported
                        // is false.
                        if (IsSupported(IECPLObject))
                        {
                            long count = block.GetLoadMemoryLength();
                            if (count >= 0)
                            {
                                propertyValue = count + " Bytes";
                            }
                            else
                            {
                                propertyValue = "n.a.";
                            }
                        }
                        else
                        {
                            propertyValue = "---";
                        }
                        break;

                    case "WorkMemoryRequirement":
                        if (IsSupported(IECPLObject))
                        {
                            long count = block.GetWorkMemoryLength();
                            if (count >= 0)
                            {
                                propertyValue = count + " Bytes";
                            }
                            else
                            {
                                propertyValue = "n.a.";
                            }
                        }
                        else
                        {
                            propertyValue = "---";
                        }
                        break;

                    case "InstanceTypeName":
                        // Name of the type the data block is declared as an instance of, taken
                        // from DatablockType.OfType.
                        propertyValue = ((IDataBlock)block).DatablockType.OfType.Name;
                        break;

                    case "AssignedSupervisionFb":
                        // The supervision manager is loaded by name; the null-conditional
                        // operators give null if the load yields no ISupervisionManager or no FB
                        // is assigned.
                        propertyValue = (WorkingContext.DlcManager.Load("Siemens.Welrator.Lang.ProDiagSv.DOL.Services.SupervisionManager") as ISupervisionManager)?.GetAssignedSupervisionFbCoreObject(block)?.GetName();

                        if (propertyValue is null && block.Blocktype == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.PLC_DATA_BLOCK &&
                            PvcContentDescriptionFactory.ShouldProDiagBeShownInPropertyPage(block))
                        {
                            // Data blocks whose supervision is shown in the properties but that have no assigned FB name are shown as empty.
                            propertyValue = string.Empty;
                        }

                        // Outside the empty-string case a missing FB stays null.
                        break;

                    case DynamicAttributesPlusDB.DBAccessibleFromOPCUA:
                        // Both accessibility attributes come straight from the block as boxed
                        // bools, which the ReadOnly and IsDefaultValue code compares and unboxes.
                        propertyValue = block.DBAccessibleFromOPCUA;
                        break;

                    case DynamicAttributesPlusDB.DBAccessibleFromWebserver:
                        propertyValue = block.DBAccessibleFromWebserver;
                        break;

                    default:
                        break;
                }

                return propertyValue;
            }
            set
            {
                // Setting never writes the block directly; the value goes to the command processor
                // together with this adapter and the single core object.
                CommandProcessor.ExecuteSetPropertyCommand(this, value, new ICoreObject[] { CoreObject });
            }
        }

        /// <summary>
        /// Returns a <see cref="TypeConverter"/> appropriate to the property type
        /// </summary>
        public TypeConverter TypeConverter
        {
            get
            {
                // For the three boolean attributes, the adapter acts as its own converter so that
                // the ConvertTo override below is used; other attributes get the registered
                // converter for m_Type.
                if (base.AttributeName == "IsWriteProtectedInAS" ||
                    base.AttributeName == DynamicAttributesPlusDB.DBAccessibleFromOPCUA ||
                    base.AttributeName == DynamicAttributesPlusDB.DBAccessibleFromWebserver)
                {
                    return this;
                }
                else
                {
                    return TypeDescriptor.GetConverter(m_Type);
                }
            }
        }

        /// <summary>
        /// Retrun the owner of this property
        /// </summary>
        public object PropertyOwner
        {
            get
            {
                return CoreObject;
            }
        }

        /// <summary>
        /// Return the type for this property, by default this will be the type of the attribute.
        /// </summary>
        public Type PropertyType
        {
            get
            {
                return m_Type;
            }
        }

        /// <summary>
        /// If a property is marked as non-browsable, then the property will not be shown in any UI controls which enumerate properties on an object to display property names.
        /// </summary>
        public bool Browsable
        {
            get
            {
                // Every attribute of this adapter is listed.
                return true;
            }
        }

        /// <summary>
        /// Get the Property Name
        /// </summary>
        public string PropertyName
        {
            get
            {
                return base.AttributeName;
            }
        }

        /// <summary>
        /// Read only status of the property.
        /// </summary>
        ///  
        public bool Enable
        {
            // Checks run in order and the first that hits returns false; the last step uses
            // InstanceReadOnly, so the result can depend on whether ReadOnly was read first.
            get
            {
                // For blocks of kind DataBlock, every attribute except the two accessibility
                // attributes is disabled at once. The checks below therefore matter only for those
                // two on data blocks, or for any attribute on other kinds.
                if ((this.IECPLObject.Kind == Siemens.Welrator.Lang.Blocks.DOLExternal.BlockKind.DataBlock) &&
                    (AttributeName != DynamicAttributesPlusDB.DBAccessibleFromOPCUA) &&
                    (AttributeName != DynamicAttributesPlusDB.DBAccessibleFromWebserver))
                {
                    return false;
                }

                // DBAccessibleFromOPCUA and DBAccessibleFromWebserver need special handling when disabled it is only greyed out in the properties
                if (AttributeName != DynamicAttributesPlusDB.DBAccessibleFromOPCUA && AttributeName != DynamicAttributesPlusDB.DBAccessibleFromWebserver)
                {
                    // System blocks, and know-how-protected blocks whose core protection attribute
                    // is not Protected, disable the attribute.
                    if (IECPLObject.IsSystem ||
                        (IECPLObject.IsKnowHowProtected && (CoreObject.GetCoreAttributes().Protection != ProtectionMode.Protected)))
                    {
                        return false;
                    }
                }

                // Locked instances of library user types disable every attribute, including the
                // two accessibility ones.
                if (IECPLObject.IsLockedInstanceOfLibraryUserType)
                {
                    return false;
                }

                // Same shared DB test as in ReadOnly, applied here to write protection only.
                if (base.AttributeName == "IsWriteProtectedInAS")
                {
                    IDataBlock dataBlock = IECPLObject as IDataBlock;
                    if (dataBlock != null)
                    {
                        if ((dataBlock.Technology == Siemens.Welrator.Lang.BlockHandling.DOLExternal.DataBlockTechnology.DB) &&
                            (dataBlock.Language == Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage.DB) &&
                            (dataBlock.DatablockType.Type == Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.SharedDB))
                        {
                            return false;
                        }
                    }
                }

                // Otherwise enabled exactly when the instance is not read-only.
                return (!(base.InstanceReadOnly));
            }

        }

        /// <summary>
        /// Validates the value.
        /// </summary>
        /// <param name="inputValue">The passing value.</param>
        /// <param name="typeContext">The calling context that provides a format context of the component.</param>
        /// <param name="cultureInfo">The culture info.</param>
        /// <param name="errorInfo">A handler for the error in validaion if any.</param>
        /// <returns></returns>
        public bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // Validation of DBAccessibleFromOPCUA
            if (base.AttributeName == DynamicAttributesPlusDB.DBAccessibleFromOPCUA)
            {
                // The validator gets the block as IPlusDataBlock, or null if the cast fails, with
                // a null second argument; a non-null response's ToString becomes the error text.
                var errorResponse = BlockAttributeValidationSupport.ValidateDBAccessibleFromOPCUA(IECPLObject as IPlusDataBlock,
                    null, inputValue
                );
                // On failure, the method returns before the error info is cleared, so the error
                // stays set.
                if (errorResponse != null)
                {
                    SetErrorInfo(errorInfo, ErrorState.Error, errorResponse.ToString());
                    return false;
                }
            }

            // Validation of DBAccessibleFromWebserver
            if (base.AttributeName == DynamicAttributesPlusDB.DBAccessibleFromWebserver)
            {
                // Same pattern as the OPC UA check, using the web server validator.
                var errorResponse = BlockAttributeValidationSupport.ValidateDBAccessibleFromWebserver(IECPLObject as IPlusDataBlock,
                    null, inputValue
                );
                if (errorResponse != null)
                {
                    SetErrorInfo(errorInfo, ErrorState.Error, errorResponse.ToString());
                    return false;
                }
            }

            // If the validation is correct the errorInfo should be nulled
            SetErrorInfo(errorInfo, ErrorState.None, null);

            // Attributes other than the two accessibility ones always pass.
            return true;
        }

        #endregion

        #region IServiceProvider Members

        /// <summary>
        /// Returns this adapter for the supported service types.
        /// </summary>
        /// <param name="serviceType"></param>
        /// <returns></returns>
        public object GetService(Type serviceType)
        {
            // Returns itself for the four listed service types and null for any other, as
            // IServiceProvider expects.
            if (serviceType == typeof(IPropertyAdapter))
            {
                return this;
            }
            else if (serviceType == typeof(IPropertyValidateValue))
            {
                return this;
            }
            else if (serviceType == typeof(IPropertyDefaultValue)) // Falls es zu der Property ein Default gibt
            {
                return this;
            }
            else if (serviceType == typeof(IDynamicAttribute))
            {
                return this;
            }

            return null;
        }

        #endregion

        #region -- Public Methods --

        /// <summary>
        /// Forces a PropertyChanged event.
        /// </summary>
        /// <param name="eventArgs">The event arguments that should be fired together with the event.</param>
        public void FirePropertyChangedEvent(PropertyAdapterUpdateEventArgs eventArgs = null)
        {
            // Null arguments are replaced with VisualizationChangedUpdateArgs, so callers can omit
            // them.
            CommonFirePropertyChangedEvent(eventArgs ?? PropertyAdapterCommon.VisualizationChangedUpdateArgs);
        }

        #endregion

        #region -- IPropertyAdapterExtend Members --

        /// <summary>
        /// Gibt die Caption für entsprechende Type-Attribut-Kombination zurück.
        /// </summary>
        ///  
        public MultiLanguageString Caption
        {
            get
            {
                // The two accessibility attributes get a resource key formed as "Tooltip" plus the
                // attribute name, looked up in PropertiesNames. Any other attribute gets an empty
                // caption.
                if (m_Caption == null)
                {
                    switch (AttributeName)
                    {
                        case DynamicAttributesPlusDB.DBAccessibleFromOPCUA:
                            m_Caption = new MultiLanguageString($"Tooltip{DynamicAttributesPlusDB.DBAccessibleFromOPCUA}", typeof(PropertiesNames));
                            break;
                        case DynamicAttributesPlusDB.DBAccessibleFromWebserver:
                            m_Caption = new MultiLanguageString($"Tooltip{DynamicAttributesPlusDB.DBAccessibleFromWebserver}", typeof(PropertiesNames));
                            break;
                        default:
                            m_Caption = new MultiLanguageString(string.Empty);
                            break;
                    }
                }
                return m_Caption;
            }
        }

        /// <summary>
        /// Checks whether the property is valid relative to the given access prefix.
        /// </summary>
        /// <param name="accessPrefix">Prefix of attribute access (including attribute set name).</param>
        /// <returns>true : if attribute access with attribute set name is valid.</returns>
        ///  
        public bool IsAccessValid(string accessPrefix)
        {
            // The two memory attributes are also valid under the generic block prefix, ahead of
            // the set-specific checks.
            if (AttributeName == "LoadMemoryRequirement" && accessPrefix == "PlcLanguages.BlockLogic.Block")
            {
                return true;
            }

            if (AttributeName == "WorkMemoryRequirement" && accessPrefix == "PlcLanguages.BlockLogic.Block")
            {
                return true;
            }

            // With the default prefix and a set type named S,
            // "PlcLanguages.BlockLogic.PlusDataBlock.S" matches, and then S's full type name does.
            // Without a set type, only the prefix itself matches.
            string prefix = m_AccessPrefix;
            if (m_AttributeSetType != null)
            {
                prefix = prefix + "." + m_AttributeSetType.Name;
            }

            // CompareTo returning 0 is used as the string-equality test.
            if (prefix.CompareTo(accessPrefix) == 0)
            {
                return true;
            }

            if (m_AttributeSetType != null)
            {
                prefix = m_AttributeSetType.FullName;

                if (prefix.CompareTo(accessPrefix) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gets and sets the access prefix associated with the Block.
        /// </summary>
        /// 
        public string AccessPrefix
        {
            get
            {
                return m_AccessPrefix;
            }
            // A new prefix changes both IsAccessValid results and DynamicAttributeNameWithPrefix.
            set
            {
                m_AccessPrefix = value;
            }
        }

        /// <summary>
        /// Validates the current value with a fresh LocalErrorInfo. On error, it returns false even
        /// when feedbackContext is null, in which case no message is logged and messageCell stays
        /// null.
        /// </summary>
        public bool ValidateOnCompile(IFeedbackContext feedbackContext, out IMessageCell messageCell)
        {
            messageCell = null;
            var errorInfo = new LocalErrorInfo();
            ValidateValue(PropertyValue, null, null, errorInfo);
            if (errorInfo.ErrorState == ErrorState.Error)
            {
                if (feedbackContext != null)
                {
                    var messageArgs = new NameObjectCollection
                    {
                        { "PropertyName", AttributeName}
                    };

                    // The message location wraps a command that opens the editor and properties
                    // dialog for this object, with the attribute name passed as PropertyName.
                    var locationNavigator = new CommandLocationNavigator(WorkingContext.GetCommonService<ICommandProcessor>()
                        .CreateCommand("IECPL.BlockLogic.OpenEditorAndShowPropertiesDialog", new ICoreObject[] { CoreObject }, messageArgs));

                    // The base class's multi-language error text, when present, is preferred over
                    // the local error description.
                    var messageParams = new MessageCellParameters(locationNavigator, Caption, base.MultiLanguageErrorInfo ?? errorInfo.ErrorDescription);
                    messageCell = feedbackContext.Log("FeedbackBlocklogic", "BL_VALIDATION_ERROR", default(DisplayStrategy), messageParams);
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Converts the given object to the type of this property adapter.
        /// </summary>
        ///
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Conversion is delegated to the helper, with base.ConvertTo passed in as the
            // fallback.
            return PropertyAdapterHelper.ConvertBoolYesNo(context, culture, value, destinationType, base.ConvertTo);
        }

        /// <summary>
        /// Gets a value indicating whether the PropertyAdapter refers to a default property value.
        /// </summary>
        /// 
        public bool IsDefaultValue
        {
            get
            {
                // Attribute names without a case report false.
                bool isDefault = false;
                switch (AttributeName)
                {
                    case "InstanceTypeName":
                        // An empty instance type name counts as default.
                        isDefault = string.IsNullOrEmpty(PropertyValue.ToString());
                        break;

                    case "OfType":
                        // For OfType, ALL_BLOCKS is the default; for OfNumber, zero is.
                        isDefault = ((Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass)PropertyValue == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.ALL_BLOCKS);
                        break;

                    case "OfNumber":
                        isDefault = ((int)PropertyValue == 0);
                        break;

                    case "Unlinked":
                    case "IsWriteProtectedInAS":
                        // Unlinked and write protection default to false.
                        isDefault = (!(bool)PropertyValue);
                        break;

                    case DynamicAttributesPlusDB.DBAccessibleFromOPCUA:
                        // The accessibility attributes default to true, the reverse of the two
                        // flags above.
                        isDefault = (bool)PropertyValue;
                        break;


                    case DynamicAttributesPlusDB.DBAccessibleFromWebserver:
                        isDefault = (bool)PropertyValue;
                        break;

                    default:
                        break;
                }
                return isDefault;
            }
        }

        #endregion

        /// <summary>
        /// For example, with the default prefix, no set type and attribute "Unlinked", this gives
        /// "PlcLanguages.BlockLogic.PlusDataBlock.Unlinked".
        /// </summary>
        public override string DynamicAttributeNameWithPrefix
        {
            get
            {
                if (m_AttributeSetType != null)
                {
                    return $"{m_AccessPrefix}.{m_AttributeSetType.Name}.{base.AttributeName}";
                }

                return $"{m_AccessPrefix}.{base.AttributeName}";
            }
        }

        public override string GetName()
        {
            // Both the plain name and the form prefixed with IExpandoInformationData resolve to
            // the plain accessibility name; every other attribute uses the base name.
            if (AttributeName == $"PlcLanguages.BlockLogic.PlusDataBlock.IExpandoInformationData.{DynamicAttributesPlusDB.DBAccessibleFromOPCUA}" ||
                AttributeName == DynamicAttributesPlusDB.DBAccessibleFromOPCUA)
            {
                return DynamicAttributesPlusDB.DBAccessibleFromOPCUA;
            }
            if (AttributeName == $"PlcLanguages.BlockLogic.PlusDataBlock.IExpandoInformationData.{DynamicAttributesPlusDB.DBAccessibleFromWebserver}" ||
                AttributeName == DynamicAttributesPlusDB.DBAccessibleFromWebserver)
            {
                return DynamicAttributesPlusDB.DBAccessibleFromWebserver;
            }

            return base.GetName();
        }

        public override IPublicationProvider WritePublicationProvider()
        {
            // The accessibility attributes, in plain or prefixed form, publish through
            // PublishedDataExchange; all others defer to the base provider.
            if (AttributeName == $"PlcLanguages.BlockLogic.PlusDataBlock.IExpandoInformationData.{DynamicAttributesPlusDB.DBAccessibleFromOPCUA}" ||
                AttributeName == DynamicAttributesPlusDB.DBAccessibleFromOPCUA)
            {
                return PublicationProvider.PublishedDataExchange;
            }
            if (AttributeName == $"PlcLanguages.BlockLogic.PlusDataBlock.IExpandoInformationData.{DynamicAttributesPlusDB.DBAccessibleFromWebserver}" ||
                AttributeName == DynamicAttributesPlusDB.DBAccessibleFromWebserver)
            {
                return PublicationProvider.PublishedDataExchange;
            }

            return base.WritePublicationProvider();
        }

        public override bool IsDynamicAttribute(string attributeName)
        {
            // Only the prefixed IExpandoInformationData forms count, and only at or after the
            // V15_00 version constant. The plain names return false here even though GetName
            // accepts them.
            return (attributeName == $"PlcLanguages.BlockLogic.PlusDataBlock.IExpandoInformationData.{DynamicAttributesPlusDB.DBAccessibleFromOPCUA}" ||
                attributeName == $"PlcLanguages.BlockLogic.PlusDataBlock.IExpandoInformationData.{DynamicAttributesPlusDB.DBAccessibleFromWebserver}")
                   && IsEngineeringVersionV15OrLater();
        }

        private static bool IsEngineeringVersionV15OrLater()
        {
            // A comparison result of zero or more means the current engineering version equals or
            // follows the constant.
            return EngineeringVersion.GetCurrentVersion().CompareTo(ProjectVersionConstants.V15_00) >= 0;
        }
    }
}
