/*
 * Adapts one named attribute of a data block for the property editor's data binding, so that a
 * single class serves many attributes by switching on AttributeName. PropertyValue reads most
 * values from the block's attributes or its DatablockType structure, and writes all values through
 * CommandProcessor. ReadOnly and Enable decide editability by checks applied in a fixed order,
 * with Openness and export mode able to override some of them. The adapter is also its own
 * TypeConverter and service provider. Private helpers follow source, derivation and version links
 * to find the library element or instruction a block comes from.
 */
using BlockLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;
using BlockKind = Siemens.Welrator.Lang.Blocks.DOLExternal.BlockKind;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication.PropertyEditor;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.OnlineHelp;
using Siemens.Automation.Openness.State;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Automation.Utilities;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.PLInternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using DatablockType = Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType;
using DataBlockTechnology = Siemens.Welrator.Lang.BlockHandling.DOLExternal.DataBlockTechnology;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Returning this from TypeConverter compiles only because this type is itself a TypeConverter,
    /// which is why it can override ConvertTo below.
    /// </summary>
    class PropertyAdapterDataBlock : PropertyAdapterCommon, IPropertyAdapterExtend, IPropertyAdapter, IServiceProvider, IPropertyValidateValue, IPropertyDefaultValue
    {
        /// <summary>
        /// Base for every access path the adapter matches or builds; the AccessPrefix setter can
        /// replace it, which changes both IsAccessValid and DynamicAttributeNameWithPrefix.
        /// </summary>
        string m_AccessPrefix = "PlcLanguages.BlockLogic.DataBlock";
        /// <summary>
        /// Holds Constraints.Null until ValidateValue first looks the constraint up by attribute
        /// name; after that it keeps whatever the lookup returned.
        /// </summary>
        IConstraint m_Constraint;
        /// <summary>
        /// Declared value type, reported as PropertyType and used to look up the editor and, in
        /// most cases, the converter.
        /// </summary>
        readonly Type m_Type;
        /// <summary>
        /// Optional attribute set type; when null, access paths omit the set name segment.
        /// </summary>
        readonly Type m_AttributeSetType;

        /// <summary>
        /// ctor with explicit type definition
        /// This type will be returned in the PropertyType property
        /// The type is only here explicit defined if the attribute type "C#extern" is missing that is not in serialized file format
        /// </summary>
        public PropertyAdapterDataBlock(ICoreObject coreObject, Type attributeSetType, String attributeName, Type type, Boolean readOnly)
            : base(coreObject, attributeName, readOnly)
        {
            // A fresh adapter starts with the Null marker so that the constraint lookup is
            // deferred to the first validation.
            m_Type = type;
            m_AttributeSetType = attributeSetType;
            m_Constraint = Constraints.Null;
        }

        /// <summary>
        /// Writes the value directly through IPropertyDirectAccess on the PLC object, unlike the
        /// PropertyValue setter, which goes through CommandProcessor.
        /// </summary>
        public  void SetValueWithoutCommand(object value)
        {
            (IECPLObject as IPropertyDirectAccess).SetValueWithoutCommand(AttributeName, value);
        }

        #region IPropertyAdapter implementation

        /// <summary>
        /// Implementing the ReadOnly Property of IDataBlock used for the DataBinding
        /// Check 1; for Unlinked or IsWriteProtectedInAS and standard library DB, the property in all cases should be readonly 
        /// </summary>
        public new bool ReadOnly
        {
            // Declared new, so it hides the base member. The checks run in order and the first
            // match wins: library element name and version become writable in Openness export
            // mode; OfType is always writable; then attribute read-only, context read-only, the
            // library environment outside Openness, and active extension memory each force
            // read-only; Unlinked and IsWriteProtectedInAS are locked for system-library instance
            // DBs and for instance DBs whose technology and language are both ECPLC; otherwise the
            // instance flag decides.
            get
            {
                if (AttributeName == "OfSystemLibElement" || AttributeName == "OfSystemLibVersion")
                {
                    if (OpnsStaticHelper.IsOpennessModeActive(WorkingContext))
                    {
                        IEngineeringMode engineeringMode = OpnsStaticHelper.GetEngineeringState(WorkingContext);                       
                        if (engineeringMode.ExportMode)
                        {
                            return false;
                        }

                    }
                }
                
                // Both the bare name and the fully prefixed name of OfType are accepted, so the
                // check holds whichever form AttributeName arrives in.
                if (AttributeName == "OfType" ||
                    AttributeName == "PlcLanguages.BlockLogic.DataBlock.IGeneralDataBlockSourceData.OfType")
                    return false;

                if (AttributeReadOnly)
                    return true;

                if (!InstanceReadOnly)
                {
                    // The context and library-environment checks run only when the instance is not
                    // already read-only, because otherwise the final return already yields true.
                    if (CoreObject.Context.IsReadOnly) return true;

                    // Do not modify standard block if the block is not opened for migration
                    // MigrateStaticIecplLibBaseTypeVersionCommand can modify the standard block in openness mode 
                    if (!OpnsStaticHelper.IsOpennessModeActive(WorkingContext) && IecplUtilities.IsInsideLibaryEnvironment(CoreObject))
                        return true;
                }

                if (((Siemens.Welrator.Lang.PLInternal.BlockInterface.IBLBlockInterfaceInternal)IECPLObject.BlockInterface).IsExtensionMemoryActive)
                    return true;

                if (AttributeName == "Unlinked" || AttributeName == "IsWriteProtectedInAS")
                {
                    // The earlier checks have passed at this point, so these two rules can only
                    // turn a writable attribute read-only, never the reverse.
                    if (OpnsStaticHelper.IsSysLibIDB(IECPLObject))
                        return true;

                    IDataBlock datablock = IECPLObject as IDataBlock;
                    if (datablock != null && datablock.Technology == DataBlockTechnology.ECPLC && datablock.Language == BlockLanguage.ECPLC && datablock.DatablockType.Type == DatablockType.Instance)
                        return true;
                }

                return InstanceReadOnly;
            }
        }

        /// <summary>
        /// Implementing the TypeEditor Property of IDataBlock used for the DataBinding
        /// </summary>
        public Object TypeEditor { get { return TypeDescriptor.GetEditor(m_Type, typeof(UITypeEditor)); } }


        /// <summary>
        /// Implementing the value of a specific IDataBlock property
        /// </summary>
        public new Object PropertyValue
        {
            // Names not listed in the switch produce null. The cast to IDataBlock assumes the PLC
            // object is a data block; "ReadOnly" always reads as false, and "OfNumber" is cast to
            // UInt32, which IsDefaultValue relies on when it unboxes it.
            get
            {
                Object propertyValue = null;
                IDataBlock datablock = (IDataBlock)IECPLObject;
                switch (AttributeName)
                {
                    case "OfSystemLibElement":
                        propertyValue = GetNameOfSystemLibElement();
                        break;
                    case "OfSystemLibVersion":
                        propertyValue = GetVersionOfSystemLibElement();
                        break;
                    case "Standard":
                        propertyValue = datablock.GetBlockAttribute(BlockAttribute.STANDARD);
                        break;
                    case "Unlinked":
                        propertyValue = datablock.GetBlockAttribute(BlockAttribute.UNLINKED);
                        break;
                    case "ReadOnly":
                        propertyValue = false;
                        break;
                    case "OfNumber":
                        propertyValue = (UInt32)datablock.DatablockType.OfType.Number;
                        break;
                    case "IsPLCDB":
                        propertyValue = datablock.IsCpuDb();
                        break;
                    case "PvcContentDescriptions":
                        propertyValue = new List<IPvcContentDescription> { datablock as IPvcContentDescription };
                        break;
                    // Builds a localized description by block type: fixed texts for Unknown,
                    // Shared and Array; the generating instruction's name for Instre, Instance and
                    // InstanceDfb; otherwise the source block's name plus a bracketed type and
                    // number.
                    case "DatablockTypestring":
                        DatablockTypeStructure datablockType = datablock.DatablockType;
                        if (datablockType.Type == DatablockType.Unknown)
                        {
                            propertyValue = "Unknown";
                        }
                        else if (datablockType.Type == DatablockType.Shared)
                        {
                            propertyValue = new MultiLanguageString("SharedDBResX", "Siemens.Simatic.Lang.BlockLogic", "Siemens.Simatic.PlcLanguages.BlockLogic.MenuService");
                        }
                        else if (datablockType.Type == DatablockType.Array)
                        {
                            propertyValue = new MultiLanguageString("ArrayDB", "Siemens.Simatic.Lang.BlockLogic", "Siemens.Simatic.PlcLanguages.BlockLogic._Resource.PropertiesNames");
                        }
                        else if (datablockType.Type == DatablockType.Instre || datablockType.Type == DatablockType.Instance || datablockType.Type == DatablockType.InstanceDfb)
                        {
                            propertyValue = new MultiLanguageString("DBDerivedFromResX", "Siemens.Simatic.Lang.BlockLogic", "Siemens.Simatic.PlcLanguages.BlockLogic.MenuService", GetNameOfInstruction());
                        }
                        else
                        {
                            IIECPLObject sourceDB = datablock.SourceObject;
                            if (sourceDB != null)
                            {
                                String strNameOfOBType;
                                // For a source of kind BK_Uname, the bracketed text comes from the
                                // DB's own OfType class and number rather than from the source
                                // block; a class string "X" with number 5 gives "[X5]".
                                if (sourceDB.Kind == BlockKind.BK_Uname)
                                {
                                    strNameOfOBType = InternalUtilities.AsString(datablockType.OfType.BlockClass) + datablockType.OfType.Number;
                                }
                                else
                                {
                                    strNameOfOBType = InternalUtilities.AsString(sourceDB.Blocktype) + sourceDB.Number;
                                }

                                object[] param = { sourceDB.Name, "[" + strNameOfOBType + "]" };
                                propertyValue = new MultiLanguageString("InstanceDBResX", "Siemens.Simatic.Lang.BlockLogic", "Siemens.Simatic.PlcLanguages.BlockLogic.MenuService", param);
                            }
                            else
                            {
                                // With no source object, the OfType class and number are passed as
                                // the first argument and an empty string as the second, matching
                                // the two-argument form used above.
                                String strNameOfOBType = InternalUtilities.AsString(datablockType.OfType.BlockClass) + datablockType.OfType.Number;
                                propertyValue = new MultiLanguageString("InstanceDBResX", "Siemens.Simatic.Lang.BlockLogic", "Siemens.Simatic.PlcLanguages.BlockLogic.MenuService", strNameOfOBType, "");
                            }
                        }
                        break;
                    case "IsWriteProtectedInAS":
                        propertyValue = datablock.GetBlockAttribute(BlockAttribute.WRITE_PROTECTED);
                        break;
                    case "NonRetain":
                        propertyValue = datablock.GetBlockAttribute(BlockAttribute.NON_RETAIN);
                        break;
                    case "Type":
                        propertyValue = datablock.DatablockType.Type;
                        break;
                    case "OfType":
                        propertyValue = datablock.DatablockType.OfType.BlockClass;
                        break;
                    case "InstanceTypeName":
                        propertyValue = datablock.DatablockType.OfType.Name;
                        break;
                }

                return propertyValue;
            }
            set
            {
                // In Openness mode a new library element name is checked by
                // OpnsStaticHelper.CheckForName before the command runs; other attributes go
                // straight to the command.
                if (OpnsStaticHelper.IsOpennessModeActive(WorkingContext))
                {
                    if (AttributeName == "OfSystemLibElement")
                    {
                        OpnsStaticHelper.CheckForName((string)value, AttributeName);
                    }
                }                
                // The set command targets only this adapter's core object.
                CommandProcessor.ExecuteSetPropertyCommand(this, value, new ICoreObject[] { CoreObject });
            }
        }

        /// <summary>
        /// Implementing the TypeConverter Property of IDataBlock used for the DataBinding
        /// </summary>
        public TypeConverter TypeConverter
        {
            // For Unlinked and IsWriteProtectedInAS outside migration mode, the adapter returns
            // itself, so its ConvertTo override formats their boolean values; all other cases use
            // the converter registered for m_Type.
            get
            {
                // Check 1 Extended to allow to change unlinked and IsWriteProtectedInAS
                if (AttributeName == "Unlinked" || AttributeName == "IsWriteProtectedInAS")
                {
                    if (!StateFactory.CreateEngineeringStateInstance(WorkingContext, true).MigrationMode)
                        return this;
                }

                return TypeDescriptor.GetConverter(m_Type);
            }
        }
        #endregion

        #region IProperty implementation

        public object PropertyOwner
        {
            get { return CoreObject; }
        }

        public Type PropertyType
        {
            get { return m_Type; }
        }

        public bool Browsable
        {
            get
            {
                return true;
            }
        }

        public string PropertyName
        {
            get { return AttributeName; }
        }
        #endregion

        /// <summary>
        /// Checked in order: Standard and ReadOnly are always disabled, and DatablockTypestring is
        /// always enabled, even on know-how protected, system or locked library-type blocks; the
        /// ECPLC instance rule for Unlinked mirrors the one in ReadOnly.
        /// </summary>
        public bool Enable
        {
            get
            {
                // Standard and read only always disabled
                if (AttributeName == "Standard" || AttributeName == "ReadOnly")
                    return false;

                if (AttributeName == "DatablockTypestring")
                    return true;

                if (IECPLObject.IsKnowHowProtected || IECPLObject.IsSystem)
                    return false;

                if (IECPLObject.IsLockedInstanceOfLibraryUserType)
                    return false;

                if (AttributeName == "Unlinked")
                {
                    IDataBlock datablock = IECPLObject as IDataBlock;
                    if (datablock != null && datablock.Technology == DataBlockTechnology.ECPLC && datablock.Language == BlockLanguage.ECPLC && datablock.DatablockType.Type == DatablockType.Instance)
                        return false;
                }

                return !InstanceReadOnly;
            }
        }

        #region IPropertyValidateValue implementation

        public Boolean IsValid(ITypeDescriptorContext typeContext, IErrorInfo errorInfo)
        {
            return true;
        }

        /// <summary>
        /// The error info is reset before anything else, so a stale error from an earlier call
        /// never remains. Only string input is checked, and only when a constraint exists; any
        /// other value type passes.
        /// </summary>
        public Boolean ValidateValue(Object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // The error info is reset to valid first; only a string that fails the constraint
            // turns it to an error and returns false.
            SetErrorInfo(errorInfo, ErrorState.IsValid);

            // Comparing with the Null marker makes the lookup run once; later calls reuse the
            // cached result, even a null one.
            if (m_Constraint == Constraints.Null) m_Constraint = Constraints.TryGetConstraint(AttributeName, false);

            if (inputValue is String && m_Constraint != null)
            {
                if (m_Constraint.Validate(inputValue) != ConstraintFailure.Success)
                {
                    SetErrorInfo(errorInfo, ErrorState.Error);
                    return false;
                }
            }
            return true;
        }
        #endregion

        #region IServiceProvider implementations

        /// <summary>
        /// Answers only for IPropertyAdapter and IPropertyDefaultValue and returns null for any
        /// other service type.
        /// </summary>
        public Object GetService(Type serviceType)
        {
            if (serviceType == typeof(IPropertyAdapter)) return this;
            if (serviceType == typeof(IPropertyDefaultValue)) return this;
            return null;
        }

        #endregion

        /// <summary>
        /// change notification
        /// </summary>
        public void FirePropertyChangedEvent(PropertyAdapterUpdateEventArgs eventArgs = null)
        {
            // Without explicit arguments, the visualization-changed arguments are sent.
            CommonFirePropertyChangedEvent(eventArgs ?? VisualizationChangedUpdateArgs);
        }

        /// <summary>
        /// MLS to support the <see cref="IConstraint"/> interface, which is used from the Property Editor
        /// </summary>
        public new MultiLanguageString Caption { get { return new MultiLanguageString(""); } }

        /// <summary>
        /// return true if the access prefix is "reachable" through the base access prefix and on prefix
        /// </summary>
        /// <param name="accessPrefix"></param>
        public Boolean IsAccessValid(String accessPrefix)
        {
            // Two forms match. With the default prefix and a set type named S,
            // "PlcLanguages.BlockLogic.DataBlock.S" matches, and so does S's full type name.
            // Without a set type, only the prefix itself matches.
            String refAccessPrefix = m_AccessPrefix;
            if (m_AttributeSetType != null) refAccessPrefix += "." + m_AttributeSetType.Name;
            if (refAccessPrefix.CompareTo(accessPrefix) == 0) return true;

            // The full-name form exists only when a set type is present, so without one the search
            // ends here.
            if (m_AttributeSetType == null) return false;
            refAccessPrefix = m_AttributeSetType.FullName;
            if (refAccessPrefix.CompareTo(accessPrefix) == 0) return true;
            return false;
        }

        /// <summary>
        /// the access prefix that references how the attribute will be accessed from all APIs
        /// </summary>
        public String AccessPrefix
        {
            get { return m_AccessPrefix; }
            set { m_AccessPrefix = value; }
        }

        /// <summary>
        /// implementation of general validation function
        /// not used here
        /// </summary>
        public Boolean ValidateOnCompile(IFeedbackContext feedbackContext, out IMessageCell messageCell)
        {
            // Always reports success with no message.
            messageCell = null;
            return true;
        }

        /// <summary>
        /// Overridden to support correct convertion 
        /// </summary>
        /// <param name="context"></param>
        /// <param name="culture"></param>
        /// <param name="value"></param>
        /// <param name="destinationType"></param>
        /// <returns></returns>
        public override Object ConvertTo(ITypeDescriptorContext context,
            CultureInfo culture, Object value, Type destinationType)
        {
            // The boolean-to-text handling is delegated to PropertyAdapterHelper, with
            // base.ConvertTo passed in for the other conversions.
            return PropertyAdapterHelper.ConvertBoolYesNo(context, culture, value, destinationType, base.ConvertTo);
        }

        /// <summary>
        /// Compares the current PropertyValue with each attribute's empty state: an empty name,
        /// BlockClass.Invalid, number 0, false, a library element name that is empty or "---", or a
        /// version that is null or equal to new Version(), which is 0.0. Attributes not listed
        /// never count as default.
        /// </summary>
        public bool IsDefaultValue { 
            get
            {
                bool defaultValue = false;
                switch (AttributeName)
                {
                    case "InstanceTypeName":
                        defaultValue = String.IsNullOrEmpty(PropertyValue.ToString());
                        break;
                    case "OfType":
                        defaultValue = (BlockClass)PropertyValue == BlockClass.Invalid;
                        break;
                    case "OfNumber":
                        defaultValue = ((UInt32)PropertyValue == 0);
                        break;
                    case "Unlinked":
                    case "IsPLCDB":
                    case "IsWriteProtectedInAS":
                        defaultValue = (Boolean)PropertyValue == false;
                        break;
                    case "OfSystemLibElement":
                        defaultValue = String.IsNullOrEmpty(PropertyValue.ToString()) || PropertyValue.ToString().Equals("---");
                        break;
                    case "OfSystemLibVersion":
                        defaultValue = PropertyValue == null || ((Version)PropertyValue).Equals(new Version());
                        break;
                    default:
                        break;
                }

                return defaultValue;           
            } 
        }

        /// <summary>
        /// Builds the same path that IsAccessValid matches first, plus the attribute name; a set
        /// type named IGeneralDataBlockSourceData with attribute OfType gives
        /// "PlcLanguages.BlockLogic.DataBlock.IGeneralDataBlockSourceData.OfType".
        /// </summary>
        public override String DynamicAttributeNameWithPrefix
        {
            get { return m_AttributeSetType == null ? m_AccessPrefix + '.'+ AttributeName : m_AccessPrefix + '.' + m_AttributeSetType.Name + '.' + AttributeName; }
        }

        /// <summary>
        /// First uses the trimmed name of the object linked by GeneratedFromMaster. If that is
        /// empty and the PLC is online, it looks up the library type by the block's VersionId in
        /// the controller target. The result stays empty when there is no type attribute set, the
        /// id is Guid.Empty, or no match is found.
        /// </summary>
        private String GetNameOfInstruction()
        {
            String instructionName = ResolveParent((int)DataBlockData.GeneratedFromMaster).Trim();
            if (String.IsNullOrEmpty(instructionName))
            {
                if (IECPLObject.PLC.IsOnline)
                {
                    ICoreTypeObjectAttributes typeAttributes = CoreObject.GetAttributeSet<ICoreTypeObjectAttributes>();
                    if (typeAttributes != null)
                    {
                        Guid versionId = typeAttributes.VersionId;
                        if (versionId != Guid.Empty)
                        {
                            VELVOTROLibraryService plcLibraryService = WorkingContextExtensionFacade.Instance.GetCommonService<VELVOTROLibraryService>(WorkingContext);
                            VELVOTROLibraryElement match = plcLibraryService.FindPlcTypeByVersionGuid(versionId, IECPLObject.ControllerTarget);
                            if (match != null)
                            {
                                instructionName = match.CoreObject.GetName();
                            }
                        }
                    }
                }
            }
            return instructionName;
        }

        private String GetNameOfSystemLibElement()
        {
            // An absent library object gives an empty string, never null.
            return GetLibraryObject()?.GetName() ?? String.Empty;
        }

        /// <summary>
        /// Starts from the source of the instance DB. When that source is missing or is a TRef, the
        /// instance, timer and counter DB types stop here: they return null, or raise a user
        /// exception in export mode. Other types fall through and return null when there is no
        /// source.
        /// </summary>
        private ICoreObject GetLibraryObject()
        {
            ICoreObject ibMaster = CoreObject.GetSourceOfIDB();
            if ( ibMaster == null || ibMaster.IsTRef)
            {
                //check isSyslib extern Block/ Timer/ Counter /Instance DB
                switch (((IDataBlock)IECPLObject).DatablockType.Type)
                {
                    case DatablockType.Instance:
                    case DatablockType.InstanceDfb:
                    case DatablockType.Instre:
                    case DatablockType.Timer:
                    case DatablockType.Counter:
                        {
                            if (StateFactory.CreateEngineeringStateInstance(WorkingContext, true).ExportMode)
                            {
                                throw new UserException("FeedbackOpenness", "Openness_FeedBack_ExportError");
                            }
                            return null;
                        }
                }
            }
            ICoreObject objectForLibraryElement = null;
            if (ibMaster != null)
            {
                // Follows the IsDerivedFrom link of the source; when that leads to an instruction
                // proxy, one more IsDerivedFrom hop reaches the actual library element.
                objectForLibraryElement = ibMaster.GetLinkedObject(GeneralBlockSourceData.IsDerivedFrom);
            }
            if(objectForLibraryElement != null && objectForLibraryElement.IsTypeOf(typeof(IECPLInstructionProxyData)))
            {
                objectForLibraryElement = objectForLibraryElement.GetLinkedObject(IECPLInstructionProxyData.IsDerivedFrom);
            }
            return objectForLibraryElement;
        }

        /// <summary>
        /// Yields null when no library element is found; otherwise only the major and minor parts
        /// are set, so 2 and 1 give version 2.1.
        /// </summary>
        private Version GetVersionOfSystemLibElement()
        {
            Version version = null;
            ICoreObject objectForLibraryElement = GetLibraryObject();
            if (objectForLibraryElement != null)
            {
                ICoreLibTypeAttributes libraryElement = objectForLibraryElement.GetAttributeSet<ICoreLibTypeAttributes>();
                version = new Version(libraryElement.MajorVersion, libraryElement.MinorVersion);
            }
            return version;
        }

        /// <summary>
        /// The integer is cast back to a RelationId; a missing link yields an empty string instead
        /// of null.
        /// </summary>
        private String ResolveParent(int relID)
        {
            ICoreObject parentCoreObject = CoreObject.GetLinkedObject((RelationId)relID);

            return parentCoreObject?.GetName() ?? String.Empty;
        }
    }
}
