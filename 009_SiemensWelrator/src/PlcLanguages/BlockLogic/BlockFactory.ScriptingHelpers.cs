/*
 * Builds or resolves blocks and PLC data types from initializer dictionaries that scripting
 * callers pass in. GetOfBlockForOpns picks the block an instance is based on. It is either a
 * library element copied into the PLC by name and optional major.minor version, or a block found
 * by instance type name through GetIDBofFBOfBlock. Scripting_CreatePLCDatatype first tries
 * IsLibraryElement, which copies a library type by version GUID and then forces its number and
 * name, and falls back to MakeLegacyFunction when the copy fails. Otherwise it creates a user data
 * type and writes the remaining dictionary entries through property adapters. The other helpers
 * load XML code references into new compile units and run migration post steps that are loaded by
 * name.
 */
using System;
using System.Linq;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic {
    internal partial class BlockFactory : IBlockLookupLegacy, IBlockEventsLegacy, Siemens.Automation.ObjectFrame.BusinessLogic.IObjectChangedHook, Siemens.Automation.ObjectFrame.BusinessLogic.ICoreHook, Siemens.Automation.ObjectFrame.BusinessLogic.IDeletingHook, Siemens.Automation.ObjectFrame.BusinessLogic.IDeleteHook, Siemens.Automation.CommonServices.ICommandTarget, Siemens.Automation.ObjectFrame.BusinessLogic.IBusinessLogicObjectFactory, Siemens.Automation.Basics.IDlc, IBlockServiceInternal, IBlockService, IBlockFactoryLegacy, Siemens.Automation.ObjectFrame.BusinessLogic.ICopyHook, Siemens.Automation.ObjectFrame.BusinessLogic.ICanCopyHook, Siemens.Automation.ObjectFrame.BusinessLogic.IMoveHook, Siemens.Automation.ObjectFrame.BusinessLogic.ICanMoveHook, Siemens.Automation.ObjectFrame.BusinessLogic.ICheckRepairHook, IIecplObjectReleaseState {
        /// <summary>
        /// Returns the block a new instance is based on. A non-empty string OfSystemLibElement
        /// entry is looked up and copied into the PLC library. In that case a missing element
        /// throws, a concrete part without a core object returns null, and an element whose block
        /// type can't be a DB parent throws. Every other case goes to GetIDBofFBOfBlock by instance
        /// type name. That includes a missing entry and an entry that is empty or not a string.
        /// </summary>
        private Siemens.Automation.ObjectFrame.ICoreObject GetOfBlockForOpns(Siemens.Automation.ObjectFrame.ICoreObject parent, System.Collections.Generic.Dictionary<string, object> initData, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass type) {
            object ofSystemLibElement;
            if (initData.TryGetValue("PlcLanguages.BlockLogic.Block.OfSystemLibElement", out ofSystemLibElement)) {
                // The as-cast gives null for a non-string value, so such a value takes the same
                // path as an empty name.
                var libElementName = ofSystemLibElement as string;
                if (string.IsNullOrEmpty(libElementName))
                    return GetIDBofFBOfBlock(initData, parent, type);

                // The name is checked before GetSwTarget and the library lookup run.
                OpnsStaticHelper.CheckForName(libElementName, "OfSystemLibElement");
                var plc = GetSwTarget(parent);
                // The lookup also copies the element into the PLC. The returned type name carries
                // any version taken from the initializer, which the error message below uses.
                var (typeName, plcLibElem) = LookupLibElementForGetOfBlockForOpns(initData, libElementName, plc);
                if (plcLibElem == null) {
                    throw new Siemens.Automation.CommonServices.UserException("FeedbackOpenness",
                        "Openness_FeedBack_PLcLibraryElementNotFound", libElementName, string.Empty);
                }

                // The null-conditional covers a concrete part that yields no core object; in that
                // case nothing is returned to build on.
                var ofBlock = ((Siemens.Automation.ObjectFrame.BusinessLogic.IBusinessLogicObject)plcLibElem.ConcretePart)?.CoreObject;
                if (ofBlock == null)
                    return null;

                if (!CanBeDBParent(plcLibElem.ConcretePart.Blocktype)) {
                    // With a valid version, the message names the element as DVER:<name>:<version>
                    // rather than by its bare name.
                    if (typeName.Version.IsValid) {
                        libElementName = "DVER:" + libElementName + ":" + typeName.Version;
                    }
                    throw new Siemens.Automation.CommonServices.UserException("FeedbackOpenness",
                        "Opns_Fbk_PLcLibraryElementCantBeDBParent", libElementName);
                }
                object name;
                // When the initializer names the new object, RenameLibraryOfTypeInstance moves the
                // library block aside if it already has that name.
                if (initData.TryGetValue("Siemens.Automation.ObjectFrame.ICoreAttributes.Name", out name)) {
                    RenameLibraryOfTypeInstance(plc, ofBlock, (string)name);
                }
                return ofBlock;
            }

            return GetIDBofFBOfBlock(initData, parent, type);
        }

        /// <summary>
        /// Builds a type-name lookup for libElementName, narrows it by the optional
        /// OfSystemLibVersion and by a safety language request, then asks the PLC library to copy
        /// the match to the PLC. Returns the lookup together with the copied element. The element
        /// may be null, and GetOfBlockForOpns turns null into a not-found user error.
        /// </summary>
        private static (Siemens.Welrator.Lang.PlcLibrary.DOLExternal.LookupByTypeName typeName,
        Siemens.Welrator.Lang.PlcLibrary.DOLExternal.VelvoTroLibElement libElem)
        LookupLibElementForGetOfBlockForOpns(System.Collections.Generic.Dictionary<string, object> initData,
            string libElementName, VELVOTROInfo plc) {
            var typeName = new Siemens.Welrator.Lang.PlcLibrary.DOLExternal.LookupByTypeName(libElementName);
            var context = Siemens.Welrator.Lang.PlcLibrary.DOLExternal.LookupOption.Default;

            object versionValue;
            if (initData.TryGetValue("PlcLanguages.BlockLogic.Block.OfSystemLibVersion", out versionValue)) {
                // A value that isn't a System.Version is ignored, so the lookup stays unversioned.
                var ofSystemLibVersion = versionValue as System.Version;
                if (ofSystemLibVersion != null) {
                    // System.Version reports -1 for an unset build and revision, so only a
                    // two-part version passes. For example, 2.1 is accepted, while 2.1.0 is
                    // rejected because its Build is 0.
                    if (ofSystemLibVersion.Build != -1 || ofSystemLibVersion.Revision != -1) {
                        throw new Siemens.Automation.CommonServices.UserException("FeedbackOpenness",
                        "Opns_Fbk_VersionOnlyMajorAndMinorAllowed", "OfSystemLibVersion", ofSystemLibVersion.ToString());
                    }
                    typeName.WithElementVersion(ofSystemLibVersion.Major, ofSystemLibVersion.Minor);
                }
            }
            // The stored language value must be a ProgrammingLanguage, else the cast throws. A
            // safety request needs the fail-safe add-on on the PLC and then restricts the lookup
            // to fail-safe product functions.
            if (initData.TryGetValue("PlcLanguages.BlockLogic.Block.LanguageType", out var languageType)
                && (Siemens.Welrator.Lang.Model.Blocks.ProgrammingLanguage)languageType
                                                           == Siemens.Welrator.Lang.Model.Blocks.ProgrammingLanguage
                                                               .Siemens_Safety_Programming) {
                if (!Siemens.Welrator.Lang.Blocks.DOL.Openness.OpnsUtilities.IsFailSafeInstalled(plc)) {
                    throw new Siemens.Automation.CommonServices.UserException("FeedbackOpenness",
                        "Openness_Fbk_SafetyNotInstalled");
                }

                // The flags are ORed, so the bits of Default stay set and the fail-safe
                // restriction is added to them.
                context |= Siemens.Welrator.Lang.PlcLibrary.DOLExternal.LookupOption.OnlyFailsafeProductFunctions;
            }

            var plcLibElem = plc.PlcLibrary.CopyToPlc(typeName, (Siemens.Welrator.Lang.PlcLibrary.DOLExternal.LookupContext)context);
            return (typeName, plcLibElem);
        }

        /// <summary>
        /// True only for UDT, FB, SFB, Safety_DB and Safety_FB; every other block class gives
        /// false. GetOfBlockForOpns rejects a library element of any other class as an instance
        /// base.
        /// </summary>
        internal bool CanBeDBParent(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass type) {
        return (type is Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.UDT or Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.FB or Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.SFB or Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.Safety_DB or Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.Safety_FB);
        }

        /// <summary>
        /// Renames the copied library block only when its current name equals the requested one,
        /// comparing case-insensitively under the invariant culture. The new name is the factory's
        /// GetUniqueName result seeded with the old name. For example, a library block Motor and a
        /// requested name motor get the block renamed so that motor stays free, while a requested
        /// name Pump leaves the block unchanged.
        /// </summary>
        private static void RenameLibraryOfTypeInstance(VELVOTROInfo plc, Siemens.Automation.ObjectFrame.ICoreObject ofBlock, string name) {
            var attributeSet = ofBlock.GetAttributeSet<Siemens.Automation.ObjectFrame.ICoreAttributes>();
            if (attributeSet.Name.Equals(name, System.StringComparison.InvariantCultureIgnoreCase)) {
                var newName = ((Siemens.Welrator.Lang.Blocks.DOLExternal.IBlockFactorySupport)plc.Factory).GetUniqueName(
                    attributeSet.Name, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.Void, null);
                attributeSet.Name = newName;
            }
        }

        /// <summary>
        /// Resolves the block an instance refers to from the InstanceTypeName entry. An existing
        /// block of that name is returned after an optional OfType check. If no such block exists,
        /// the call throws unless IgnoreMissingReferencedObject is set; then OfType is required and
        /// a link target is found or created under the parent's target.
        /// ShouldAppendStructuralChangesInTref is cleared on entry and set only on the link-target
        /// path, so any throw or any return of an existing block leaves it false.
        /// </summary>
        private Siemens.Automation.ObjectFrame.ICoreObject GetIDBofFBOfBlock(
            System.Collections.Generic.Dictionary<string, object> initData, Siemens.Automation.ObjectFrame.ICoreObject parent,
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass type) {

            ShouldAppendStructuralChangesInTref = false;
            object value;
            var hasType = initData.TryGetValue("PlcLanguages.BlockLogic.DataBlock.IGeneralDataBlockSourceData.OfType", out value);
            initData.TryGetValue("PlcLanguages.BlockLogic.DataBlock.InstanceTypeName", out var instanceTypeName);
            // A missing entry leaves instanceTypeName null and lands here, and a non-string value
            // makes the cast throw.
            if (string.IsNullOrEmpty((string) instanceTypeName)) {
                throw new Siemens.Automation.CommonServices.UserException("FeedbackOpenness",
                    "Opns_Fbk_InstanceOfName", (Siemens.Automation.Basics.MultilingualText[])null);
            }
            var ofBlock = FindBlockByName(parent, type, instanceTypeName.ToString());
            if (ofBlock != null) {
                // When OfType was given, it must match the class of the found block; otherwise the
                // error names both classes.
                if (hasType && ofBlock.GetBlockType() != (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass) value) {
                    throw new Siemens.Automation.CommonServices.UserException("FeedbackOpenness",
                        "Opns_Fbk_InstanceDBTypeMismatch", ((Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass) value).ToString(), ofBlock.GetBlockType().ToString());
                }
                return ofBlock;
            }

            // Without IgnoreMissingReferencedObject, a missing block is an error. With it, a link
            // target stands in for the block.
            if (!IgnoreMissingReferencedObject) {
                throw new Siemens.Automation.CommonServices.UserException("FeedbackOpenness",
                    "Openness_FeedBack_BlockNotFound", instanceTypeName.ToString(), string.Empty);
            }

            // The link target is created with a block class, so OfType is mandatory on this path.
            if (!hasType) {
                throw new Siemens.Automation.CommonServices.UserException("FeedbackOpenness",
                    "Opns_Fbk_MissingInstanceOfTypeAttribute");
            }
            var target = Siemens.Welrator.Lang.PLInternal.BlockInterface.InterfaceModelHelper.FindOrCreateLinkTarget(
                parent.GetTarget(), instanceTypeName.ToString(), (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass) value,
                true);
            // An existing target with this name may have another class. Its Subtype string is
            // compared with the requested class as ToString renders it.
            if (target.GetCoreAttributes().Subtype != value.ToString()) {
                throw new Siemens.Automation.CommonServices.UserException("FeedbackOpenness",
                    "Opns_Fbk_InstanceDBTypeMismatch", ((Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass) value).ToString(), target.GetCoreAttributes().Subtype);
            }
            ShouldAppendStructuralChangesInTref = true;
            return target;
        }

        /// <summary>
        /// Loads code references from an encoded XML string into the code block. The text is
        /// decoded, checked for a root CodeReferences element with Version 1.0, and each Statements
        /// element is written as XML source into a new network compile unit. An empty string or any
        /// failed check throws BlockLogicException. Each unit is inserted at index 0, so the units
        /// end up in reverse document order: Statements A then B leaves B before A.
        /// </summary>
        private static void GenerateCodeReferences(IBlock codeBlock, string xmlCodeReferences) {
            if( String.IsNullOrEmpty( xmlCodeReferences ) ) {
                throw new BlockLogicException("Expected XML containing code references");
            }
            System.Xml.XmlReaderSettings settings = Siemens.Welrator.PlcLanguages.Utilities.Toolbox.SecureXmlExtensions.CreateStandardXmlReaderSettings();
            // The checks below run on the decoded text, not on the string passed in.
            xmlCodeReferences = Siemens.Welrator.PlcLanguages.BlockLogic.CompileUnit.CompileUnitSerializer.DecodeXml( xmlCodeReferences );
            System.Xml.XmlReader reader = System.Xml.XmlReader.Create( new System.IO.StringReader( xmlCodeReferences ), settings );
            // first we need to register the code block to enable accessing the dataset
            using( ( ( IIECPLObject ) codeBlock ).IdentManager.Register( Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IdentManagerRegisterMode.Import)) {
                // check if valid xml with the CodeReferences element
                reader.Read();
                // The first Read lands on the first node, and an XML declaration there has the
                // Name xml. So the check only passes when the decoded text starts directly with
                // CodeReferences; the comparison is case-sensitive.
                if ( !reader.Name.Equals( "CodeReferences" ) ) {
                    throw new BlockLogicException("Invalid XML containing code references");
                }
                string ver = reader.GetAttribute( "Version" );
                // Version must be exactly the string 1.0, so a missing attribute or a value such
                // as 1.00 fails.
                if( String.IsNullOrEmpty( ver ) || !ver.Equals( "1.0" ) ) {
                    throw new BlockLogicException("Invalid XML containing code references");
                }
                // now we can write the xml in our subnetwork compile unit
                while ( ( reader.NodeType == System.Xml.XmlNodeType.Element && reader.@Name == "Statements" ) || reader.Read() ) {
                    if( reader.NodeType == System.Xml.XmlNodeType.Element && reader.@Name == "Statements" ) {
                        // create new subnetwork compile unit
                        ICompileUnit cu = codeBlock.CompileUnits.InsertNewCompileUnitAt( 0, Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage.Network);
                        // A new unit is created for each Statements element, so an element that
                        // can't get a unit aborts the whole import.
                        if( cu == null ) {
                            throw new BlockLogicException("Error creating empty compile unit");
                        }
                        // now write section into compile unit
                        Siemens.Automation.Basics.DataBinding.IPropertyContainer container = ( ( System.IServiceProvider ) cu ).GetService( typeof( Siemens.Automation.Basics.DataBinding.IPropertyContainer ) ) as Siemens.Automation.Basics.DataBinding.IPropertyContainer;
                        // The unit exposes its property adapters through IServiceProvider, and
                        // writing the XMLSource adapter is how the Statements text reaches the
                        // unit.
                        if( container == null ) {
                            throw new BlockLogicException("Didn't expect the property container to be null");
                        }
                        Siemens.Automation.Basics.DataBinding.IPropertyAdapter ad = container[ "PlcLanguages.BlockLogic.CompileUnit.XMLSource" ];
                        if( ad == null ) {
                            throw new BlockLogicException("XML source adapter isn't supposed to be null");
                        }
                        // ReadOuterXml moves the reader past the element. The loop condition checks
                        // the node right after it before reading on, so adjacent Statements
                        // elements are all seen.
                        ad.PropertyValue = reader.ReadOuterXml();                        
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when both VersionGuid and PartName are present and the library type
        /// with that version GUID could be copied into the project; the copy then gets the
        /// initializer's number and name. When the keys are present but the copy fails, a not-found
        /// message is logged if name, block type and number are given and a feedback service
        /// exists. MakeLegacyFunction then rewrites the initializer, and false is returned. Without
        /// both keys nothing happens.
        /// </summary>
        private bool IsLibraryElement(System.Collections.Generic.Dictionary<string, object> initData, Siemens.Automation.ObjectFrame.ICoreObject parent, out Siemens.Automation.ObjectFrame.ICoreObject libraryElement) {
            libraryElement = null;
            object guidTypeVer;
            object singlePart;
            if (initData.TryGetValue( "VersionGuid", out guidTypeVer) && initData.TryGetValue( "PartName", out singlePart)) {
                // Both values must be strings, else the casts throw.
                libraryElement = CopyLibraryElementToProject(parent, (string)singlePart, (string)guidTypeVer);
                if (libraryElement == null) {
                    // We don't have the DVER value, try if opns gave it to us: (useful for logging)
                    object opnsTypeName;
                    object opnsBlockType;
                    if (initData.TryGetValue( typeof(Siemens.Automation.ObjectFrame.ICoreAttributes).FullName + ".Name", out opnsTypeName)
                        && initData.TryGetValue( "PlcLanguages.BlockLogic.Block.IGeneralBlockSourceData.BlockType", out opnsBlockType)) {
                        // opnsTypeName used as block name
                        object opnsBlockNumber;
                        // Type.ToString gives the full type name here, so this key is the same
                        // IGeneralBlockSourceData Number key used by ForceBlockNumber.
                        if (initData.TryGetValue( typeof(Siemens.Welrator.Lang.Model.Blocks.IGeneralBlockSourceData)?.ToString() + ".Number", out opnsBlockNumber) && FeedbackService != null) {
                            var cell = new Siemens.Automation.CommonServices.MessageCellParameters(null, opnsBlockType, opnsBlockNumber, opnsTypeName);
                            FeedbackService.DefaultContext.Log(
                                "FeedbackBlocklogic",
                                "BL_LIBRARY_ELEMENT_NOT_FOUND",
                                Siemens.Automation.CommonServices.DisplayStrategy.Focus,
                                cell);
                        }
                    }

                    // Treat it as a legacy project and create a simple function as instance data.
                    MakeLegacyFunction( initData, parent);
                }
                else {
                    ForceBlockNumber(initData, libraryElement);
                    ForceBlockName(initData, libraryElement);
                }
            }
            return libraryElement != null;
        }

        /// <summary>
        /// Writes the initializer's Name onto the element through its property adapter, inside a
        /// timestamp lockout. When the element has no IECPL object or timestamps, the using
        /// expression is null and the write happens without a lockout. A missing Name entry leaves
        /// name null, and that null is what gets written. An element without a Name adapter is left
        /// as it is.
        /// </summary>
        private static void ForceBlockName(System.Collections.Generic.Dictionary<string, object> initData, Siemens.Automation.ObjectFrame.ICoreObject libraryElement) {
            using ( IecplUtilities.GetIECPLObject(libraryElement)?.TimeStamps?.LockoutChanges() ) {
                object name;
                initData.TryGetValue( typeof(Siemens.Automation.ObjectFrame.ICoreAttributes).FullName + ".Name", out name);
                Siemens.Automation.Basics.DataBinding.IPropertyAdapter ad = libraryElement.GetService<Siemens.Automation.Basics.DataBinding.IPropertyContainer>()?["Siemens.Automation.ObjectFrame.ICoreAttributes.Name"];
                if ( ad != null) ad.PropertyValue = name;
            }
        }

        /// <summary>
        /// Copies into the parent's target the library type whose version GUID matches, looked up
        /// as VGUID:&lt;guid&gt;. When the copy is an instruction proxy, the part named partName of
        /// the linked IECPL instruction is copied into the project and returned instead, and a
        /// missing part gives null. partName is used only on that path. Throws BlockLogicException
        /// when no library service is set.
        /// </summary>
        private Siemens.Automation.ObjectFrame.ICoreObject CopyLibraryElementToProject(Siemens.Automation.ObjectFrame.ICoreObject parent, string partName, string typeVersionGuid) {
            if (PLCLibraryService != null) {
                Siemens.Automation.ObjectFrame.ICoreObject target = parent.GetTarget();
                var optionalElement = ((VELVOTROLibraryService)PLCLibraryService).FindAndCopyLibraryType( "VGUID:" + typeVersionGuid, target, LibraryElementNamespace.Target, true);
                if (optionalElement != null) {
                    if (optionalElement.IsTypeOf(Siemens.Welrator.Lang.Model.Blocks.IECPLInstructionProxyData.FullName)) {
                        var iecplPart = optionalElement.GetLinkedObject(Siemens.Welrator.Lang.Model.Blocks.IECPLInstructionProxyData.IsDerivedFrom);
                        var libElement = ((VELVOTROLibraryService)PLCLibraryService).GetPartFromIECPLInstruction(iecplPart, partName, target);
                        if (libElement != null) {
                            optionalElement = ((VELVOTROLibraryService)PLCLibraryService).CopyLibraryPartToProject(libElement, optionalElement, target, true);
                        }
                        else {
                            optionalElement = null;
                        }
                    }
                }
                return optionalElement;
            }
            else {
                throw new BlockLogicException("couldn't load libraryservice!");
            }

        }

        /// <summary>
        /// Writes one initializer entry onto a new data block through its property adapter. Keys in
        /// the list below are skipped, as are keys without an adapter and null values. A string
        /// bound for a non-string property goes through the adapter's TypeConverter unless it is
        /// empty. CreationTime is set on the core attributes directly. Optimization goes through
        /// CheckReadOnlyAttributeOpns but is never assigned.
        /// </summary>
        private void SetAttribute(System.Collections.Generic.Dictionary<string, object> initData, IDataBlock newDatablock, Siemens.Automation.Basics.DataBinding.IPropertyContainer propertyContainer, string attribute) {
            if (attribute == "PlcLanguages.BlockLogic.Block.IGeneralBlockSourceData.BlockType" 
                || attribute == "PlcLanguages.BlockLogic.Block.LanguageType" 
                || attribute == "PlcLanguages.BlockLogic.DataBlock.IGeneralDataBlockSourceData.Type" 
                || attribute == "PlcLanguages.BlockLogic.DataBlock.IGeneralDataBlockSourceData.OfType"
                || attribute == "PlcLanguages.BlockLogic.DataBlock.IGeneralDataBlockSourceData.OfNumber"
                || attribute == typeof(Siemens.Automation.ObjectFrame.ICoreAttributes).FullName + ".Name"
                || attribute == typeof(Siemens.Welrator.Lang.Model.Blocks.IGeneralBlockSourceData).FullName + ".Number"
                || attribute == "PlcLanguages.BlockLogic.DataBlock.InstanceTypeName"
                || attribute == "PlcLanguages.BlockLogic.Block.SplNamespace") {
                return;
            }
            Siemens.Automation.Basics.DataBinding.IPropertyAdapter ad = propertyContainer[attribute];
            if (ad == null) {
                return;
            }
            // attribute must be a key of initData, else the indexer throws KeyNotFoundException.
            object attributeValue = initData[attribute];
            if (attributeValue == null) {
                return;
            }
            // For an int property, a value of "12" is converted by the converter. An empty string
            // skips conversion and goes on unchanged.
            if (attributeValue is string && ad.PropertyType != typeof(string)) {
                System.ComponentModel.TypeConverter converter = ad.TypeConverter;
                string str = attributeValue as string;
                if (converter != null && !string.IsNullOrEmpty(str)) {
                    attributeValue = converter.ConvertFromString(str);
                }
            }
            // A converter may return null, so the value is checked again before anything is
            // written.
            if (attributeValue != null) {
                // CreationTime bypasses both the adapter and the read-only check, and the value
                // must be a DateTime by this point.
                if (attribute == typeof(Siemens.Automation.ObjectFrame.ICoreAttributes).FullName + ".CreationTime") {
                    ((Siemens.Automation.ObjectFrame.BusinessLogic.IBusinessLogicObject)newDatablock).CoreObject.GetCoreAttributes().CreationTime = (System.DateTime)attributeValue;
                    return;
                }

                // Every key that reaches this point, Optimization included, goes through the
                // read-only check before the early return.
                CheckReadOnlyAttributeOpns(ad);
                if (attribute == "PlcLanguages.BlockLogic.Block.Optimization")
                    return;

                ad.PropertyValue = attributeValue;
            }
        }

        /// <summary>
        /// Rewrites the initializer so the caller creates a plainly named block instead of a
        /// library instance. The Name entry is replaced by a unique name built from a header name
        /// plus _LF. When PartName is present, the part name and the new name are recorded as a
        /// legacy function in the program information. For example, a header name Valve gives
        /// Valve_LF or whatever unique variant GetUniqueName returns.
        /// </summary>
        private void MakeLegacyFunction(System.Collections.Generic.Dictionary<string, object> initData, Siemens.Automation.ObjectFrame.ICoreObject parent) {
            object blockTypeData;
            initData.TryGetValue("Type", out blockTypeData);

            string headerNameKey;
            // A missing Type entry casts to null, fails the comparison and selects the block
            // header key.
            if ("UDT" == (string)blockTypeData) {
                headerNameKey = "PlcLanguages.BlockLogic.PLCDatatype.VelvoTroHeaderData.HeaderName";
                object udtHeaderNameData;
                initData.TryGetValue(headerNameKey, out udtHeaderNameData);
                if (string.IsNullOrEmpty((string)udtHeaderNameData)) {
                    // For a UDT without its own header name, this falls back to the Name entry,
                    // which is read before the removal below.
                    headerNameKey = "Siemens.Automation.ObjectFrame.ICoreAttributes.Name";
                }
            }
            else {
                headerNameKey = "PlcLanguages.BlockLogic.Block.VelvoTroHeaderData.HeaderName";
            }
            object headerName;
            initData.TryGetValue(headerNameKey, out headerName);

            // Remove followed by Add replaces the entry, because Add alone would throw on an
            // existing key.
            initData.Remove(typeof(Siemens.Automation.ObjectFrame.ICoreAttributes).FullName + ".Name");
            // A missing header name concatenates as empty, so the base name becomes just _LF.
            var name = GetUniqueName(parent, headerName + "_LF");

            initData.Add(typeof(Siemens.Automation.ObjectFrame.ICoreAttributes).FullName + ".Name", name);

            object partname;
            if (initData.TryGetValue("PartName", out partname)) {
                ((Siemens.Welrator.Lang.Library.SystemLibrary.DOL.ProgramInfoBL.ProgramInformationDataBL)ProgramInformation.GetProgramInformationDataBL(parent)).AddLegacyFunction((string) partname, name);
            }
        }

        /// <summary>
        /// Sets the Number of the copy from the initializer without a command, when a number is
        /// present. The key is Number for Blocktype UDT and the IGeneralBlockSourceData Number key
        /// otherwise. An int is used as it is and a string must parse as an int; any other type
        /// throws InvalidOperationException. For example, "42" sets 42, while "4x" throws.
        /// </summary>
        private void ForceBlockNumber(System.Collections.Generic.Dictionary<string, object> initData, Siemens.Automation.ObjectFrame.ICoreObject libraryElement) {
            object blockTypeData;
            initData.TryGetValue("Blocktype", out blockTypeData);
            var blockNumberKey = "UDT" == (string)blockTypeData ? "Number" : typeof(Siemens.Welrator.Lang.Model.Blocks.IGeneralBlockSourceData).FullName + ".Number";
            object number;
            if (initData.TryGetValue(blockNumberKey, out number)) {
                int number2 = 0;
                if (number is int) {
                    number2 = (int) number;
                }
                else if (number is string) {
                    if (!int.TryParse((string) number, out number2)) {
                        throw new System.InvalidOperationException("ForceBlockNumber: failed to parse: " + number);
                    }
                }
                else {
                    throw new System.InvalidOperationException("ForceBlockNumber: neither string nor int: " + number);
                }
                ((IPropertyDirectAccess)IecplUtilities.GetIECPLObject(libraryElement)).SetValueWithoutCommand("Number", number2);
            }
        }

        /// <summary>
        /// Creates a PLC data type under a PLC data type folder from the Initializer dictionary in
        /// arguments. Returns null when the parent isn't such a folder or subfolder, when
        /// Initializer is missing or not a dictionary, or when the block class resolves to neither
        /// UDT nor Void. It also returns null for an empty name or when no type is created. A
        /// library element from IsLibraryElement is returned as is. Otherwise the new type gets its
        /// SPL namespace first, then the remaining entries, then cleared know-how protection and an
        /// out-of-date build flag.
        /// </summary>
        private Siemens.Automation.ObjectFrame.ICoreObject Scripting_CreatePLCDatatype(Siemens.Automation.ObjectFrame.ICoreObject parent, Siemens.Automation.Basics.NameObjectCollection arguments) {
            IUserDataType udt = null;

            // Only allow the creation of a user data type if we are in a plc data type folder.
            if (!((Siemens.Automation.Basics.Browsing.IBrowsable) parent).GetBrowsableType().TypeName.EndsWith(".ControllerDataTypeFolder")
                && !((Siemens.Automation.Basics.Browsing.IBrowsable) parent).GetBrowsableType().TypeName.EndsWith(".ControllerDataTypeFolder.Subfolder")) {
                return null;
            }

            if ( arguments["Initializer"] is System.Collections.Generic.Dictionary<string, object> initData) {
                Siemens.Automation.ObjectFrame.ICoreObject libraryElement;
                // If the library copy failed, IsLibraryElement has already replaced the Name entry
                // with the unique _LF name, so that is the name read next. The Name entry must
                // exist, else the indexer throws.
                if (IsLibraryElement(initData, parent, out libraryElement)) {
                    return libraryElement;
                }

                // Name attribute is mandatory!
                var udtName = (string)initData[typeof(Siemens.Automation.ObjectFrame.ICoreAttributes).FullName + ".Name"];

                // Determine the current value of block type.
                Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass bt = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.Void;
                object blockType;
                if (initData.TryGetValue("Blocktype", out blockType)) {
                    if (blockType is string) {
                        // Some callers e.g. OMS provide the block type as string. In this case we
                        // have to convert this type explicitly.
                        if (Enum.IsDefined(typeof(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass), blockType)) {
                            bt = (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass)System.Enum.Parse(typeof(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass), (string)blockType);
                        } else {
                            int dummy;
                            if (int.TryParse((string)blockType, out dummy)) {
                                bt = (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass)System.Enum.Parse(typeof(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass), (string)blockType);
                            }
                        }
                    }
                    else {
                        // It's the standard, so it was converted by the frame.
                        bt = (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass)blockType;
                    }
                }
                else {
                    // Without a Blocktype entry, only a Type argument of UserTypeData sets UDT;
                    // anything else keeps Void, which is also accepted below.
                    if (arguments.AllKeys.Contains("Type")) {
                        // The computer interface supports block and datatype inside data type folder.
                        if (arguments["Type"].Equals("Siemens.Simatic.Lang.Model.Blocks.UserTypeData")) {
                            bt = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.UDT;
                        }
                    }
                }

                // Void counts as UDT here, so a request with no block type still creates a data
                // type, while a Blocktype of FB leaves udt null.
                if (bt == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.UDT || bt == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.Void) {
                    if (udtName.Length > 0) {
                        // Get the blocksource data.
                        var args = new Siemens.Automation.Basics.NameObjectCollection();
                        // Number must be a string that parses as an int, else the cast or
                        // int.Parse throws. A null value is skipped.
                        if (arguments["Initializer"] is System.Collections.Generic.Dictionary<string, object> dic && dic.ContainsKey("Number")) {
                            var dataBlockNumber = (string) dic["Number"];
                            if (dataBlockNumber != null) {
                                args.Add("Number", int.Parse(dataBlockNumber));
                            }
                        }

                        if (arguments.AllKeys.Contains("InternalData")) {
                            args.Add("InternalData", arguments["InternalData"]);
                        }
                        
                        udt = CreateUserDataType(parent, udtName, args);
                        // Set all other block attributes.
                        if (udt != null) {
                            var container = ((System.IServiceProvider)udt).GetService(typeof(Siemens.Automation.Basics.DataBinding.IPropertyContainer)) as Siemens.Automation.Basics.DataBinding.IPropertyContainer;
                            if (container != null) {

                                // handle special SPL namespace before the adapters, so that MESSAGE_DATASET_ALREADY_REGISTERED is reported before PROPERTY_USED_IN_NAMESPACE
                                object splNamespace;
                                if (initData.TryGetValue("PlcLanguages.BlockLogic.PLCDatatype.SplNamespace", out splNamespace)) {
                                    // Convert.ToString turns null into an empty string, so a null
                                    // entry is skipped like an empty one.
                                    string splNamespaceString = System.Convert.ToString(splNamespace);
                                    if (splNamespaceString.IsNotEmpty()) {
                                        // The namespace is refused for an object under default
                                        // init before ValidateAndSetNamespace runs.
                                        ThrowNotSupportedExceptionIfCoreObjectIsUnderDefaultInit(((Siemens.Automation.ObjectFrame.BusinessLogic.IBusinessLogicObject)udt).CoreObject);
                                        ValidateAndSetNamespace(container, "PlcLanguages.BlockLogic.PLCDatatype.SplNamespace", splNamespaceString);
                                    }
                                }

                                // These conversion rules differ from SetAttribute in two ways. An
                                // empty string is also passed to the converter, and Optimization
                                // is written like any other key.
                                foreach (var attribute in initData.Keys) {
                                    // skip special handling attributes, because there are run already before
                                    if (attribute == "PlcLanguages.BlockLogic.Block.IGeneralBlockSourceData.BlockType"
                                     || attribute == typeof(Siemens.Automation.ObjectFrame.ICoreAttributes).FullName + ".Name"
                                     || attribute == "PlcLanguages.BlockLogic.PLCDatatype.SplNamespace"
                                    ) {
                                        continue;
                                    }

                                    if (attribute == "Siemens.Simatic.Lang.Model.Blocks.IGeneralBlockData.TargetContext") {
                                        // The adapter IGeneralBlockData.TargetContext is not implemented in UserDataType.
                                        // However, OMS writes this attribute - and contentset does it fail.
                                        ((Siemens.Automation.ObjectFrame.BusinessLogic.IBusinessLogicObject)udt).CoreObject.GetAttributeSet<Siemens.Welrator.Lang.Model.Blocks.IGeneralBlockSourceData>().TargetGroup = Siemens.Welrator.Lang.Model.Blocks.TargetGroup.SimpleTarget;
                                        continue;
                                    }

                                    // Keys without an adapter on the data type are ignored.
                                    var instanceAd = container[attribute];
                                    if (instanceAd != null) {
                                        object attributeValue = initData[attribute];
                                        if (attributeValue != null) {
                                            if (attributeValue is string && instanceAd.PropertyType != typeof(string)) {
                                                System.ComponentModel.TypeConverter converter = instanceAd.TypeConverter;
                                                if (converter != null) {
                                                    attributeValue = converter.ConvertFromString((string)attributeValue);
                                                }
                                            }
                                            if (attributeValue != null) {
                                                if (attribute == typeof(Siemens.Automation.ObjectFrame.ICoreAttributes).FullName + ".CreationTime") {
                                                    ((Siemens.Automation.ObjectFrame.BusinessLogic.IBusinessLogicObject)udt).CoreObject.GetCoreAttributes().CreationTime = (System.DateTime)attributeValue;
                                                }
                                                else {
                                                    CheckReadOnlyAttributeOpns(instanceAd);
                                                    instanceAd.PropertyValue = attributeValue;
                                                }
                                            }
                                        }
                                    }
                                }

                                // A created type never keeps know-how protection. KNOW_HOW_PROTECT
                                // is reset to NONE and IsKnowHowProtected is cleared, while other
                                // protection modes stay as they are.
                                var coad = ((Siemens.Automation.ObjectFrame.BusinessLogic.IBusinessLogicObject)udt).CoreObject.GetCoreAttributes();
                                if (coad.Protection == Siemens.Automation.ObjectFrame.ProtectionMode.KNOW_HOW_PROTECT) {
                                    coad.Protection = Siemens.Automation.ObjectFrame.ProtectionMode.NONE;
                                    coad.IsKnowHowProtected = false;
                                }
                            }

                            // This runs for every created type, even one without a property
                            // container.
                            udt.BuildInfo.IsUpToDate = false;
                        }
                    }
                }
            }

            if (udt == null) {
                return null;
            }
            return ((Siemens.Automation.ObjectFrame.BusinessLogic.IBusinessLogicObject)udt).CoreObject;
        }

        /// <summary>
        /// When the Initializer has a string MigrationPostStep entry, the named DLC is loaded
        /// through the working context's DLC manager and must implement
        /// ICompileUnitMigrationPostStep; it then processes the compile unit. A DLC that doesn't
        /// load or lacks the interface throws InvalidOleVariantTypeException. Without the entry,
        /// nothing happens.
        /// </summary>
        private void CallCompileUnitMigrationPostStep( Siemens.Automation.Basics.NameObjectCollection arguments, ICompileUnit compileUnit ) {
            if ( arguments["Initializer"] is System.Collections.Generic.Dictionary<string, object> dic && dic.TryGetValue( "MigrationPostStep", out var postStepName) && postStepName is string) {
                // load corresponding dlc
                ICompileUnitMigrationPostStep postStep = m_WorkingContext.DlcManager.Load((string)postStepName) as ICompileUnitMigrationPostStep;
                if (postStep == null) {
                    throw new System.Runtime.InteropServices.InvalidOleVariantTypeException("Post migration step couldn't be called because implemented DLC isn't loaded");
                }

                postStep.Process(compileUnit);
            }
        }

        /// <summary>
        /// Reads the same MigrationPostStep key as CallCompileUnitMigrationPostStep, but the loaded
        /// DLC must implement IBlockMigrationPostStep and processes the whole block. The same
        /// missing-DLC and missing-entry rules apply.
        /// </summary>
        private void CallBlockMigrationPostStep(Siemens.Automation.Basics.NameObjectCollection arguments, IBlock block) {
            if (arguments["Initializer"] is System.Collections.Generic.Dictionary<string, object> dic && dic.TryGetValue( "MigrationPostStep", out var postStepName) && postStepName is string) {
                // load corresponding dlc
                IBlockMigrationPostStep postStep = m_WorkingContext.DlcManager.Load((string)postStepName) as IBlockMigrationPostStep;
                if (postStep == null) {
                    throw new System.Runtime.InteropServices.InvalidOleVariantTypeException("Post migration step couldn't be called because implemented DLC isn't loaded");
                }

                postStep.Process(block);
            }
        }
    }
}
