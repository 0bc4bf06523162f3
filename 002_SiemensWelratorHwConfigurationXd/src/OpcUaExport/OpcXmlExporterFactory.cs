/*
 * Chooses and builds the exporter object that turns one structure item into OPC UA nodes, based on
 * the export context and the item's data type. CreateOpcXmlExporter is the entry point: it drops
 * items that are not PLC-accessible when only configured items are wanted, requires a CTS data
 * type, and then routes array-element type exports, top-level blocks, structs, arrays and
 * elementary or string items to the matching Create method. CreateOpcXmlExporterArrayData forwards
 * again to the elementary or structured method. Those methods build node ids from qualified names
 * plus prefixes chosen by context, and put tags of the I, E, Q, A, MK and DB ranges under the PLC
 * node. A null result means the item is not exported.
 */
using System;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaExport;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.DomainServices.StructureProvider.TypeSystem;
using Siemens.Automation.DomainServices;
using System.Globalization;


namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaExport
{
    /// <summary>
    /// Factory class to create an instance of an OPC XML exporter depending on a given structure item.
    /// </summary>
    internal static class OpcXmlExporterFactory
    {
        /// <summary>
        /// Builds the controller-level exporter, whose constructor initializes OpcUAKnownNodes from
        /// the settings and collects the items to export below the controller object.
        /// </summary>
        public static IOpcXmlExporter CreateOpcXmlExporterForPLC(Automation.ObjectFrame.ICoreObject controllerTarget, OPCSettings settings)
        {
            return new OpcXmlExporterPLC(controllerTarget, settings);
        }

        /// <summary>
        /// Creates and instantiates an instance that exports the given data type/tag into an OPC XML file if needed.
        /// </summary>
        /// <param name="si">The structure item to be exported</param>
        /// <param name="exportContext">The current export context</param>
        /// <returns>Suitable instance of an exporter</returns>
        public static IOpcXmlExporter CreateOpcXmlExporter(IStructureItem si, ExportContext exportContext)
        {
            // Stays null on the paths that decide against exporting; the PLC exporter's traversal
            // skips a null exporter instead of calling Export.
            IOpcXmlExporter opcXmlExporter = null;

            if (si == null)
            {
                throw new System.ArgumentNullException("si");
            }

            var accessibilty = si.Access[Consumer.Plc];
            // With the static OnlyConfigured setting true, an item lacking the IsPlcAccessible
            // flag for the PLC consumer gets no exporter; with it false, accessibility is not
            // checked here at all.
            if (!(accessibilty).HasFlag(Accessiblity.IsPlcAccessible) && OPCSettings.OnlyConfigured == true)
            {
                return opcXmlExporter; // return if OnlyConfigured is true AND the current StructureItem is not accessible
            }

            // The branches below read CtsDataType names, so an item without a CTS type aborts the
            // export with an OpcException instead of being skipped.
            if (!si.DataType.HasCtsDataType)
            {
                throw new OpcException(Feedback.MessageId.CC_OPC_UA_EXPORT_FAILED);
            }

            // Export an array element(entries)
            if (exportContext == ExportContext.TypeExportArrayElement)
            {
                // Tested before the parent and type checks, so an element of an exported type
                // array never reaches the top-level block routing.
                return CreateTypeArrayElementExporter(si, exportContext);
            }

            IDataType siDataType = si.DataType;

            // instanceDB or global DB
            if (si.Parent == null && !(si).IsTag())
            {
                // An item with no parent that is not a tag is a block at the top of the tree, such
                // as a global DB, instance DB, UDT, FB or SDT; the block method decides which.
                return OpcXmlExporterFactory.CreateOpcXmlExporterForBlocks(si, exportContext);
            }
            else if (siDataType.IsStruct)
            {
                // The tests run in this order and the first match wins, so a type reporting both
                // struct and array goes to the structured-data exporter.
                return OpcXmlExporterFactory.CreateOpcXmlExporterStructuredData(si, exportContext);
            }
            else if (siDataType.IsArray)
            {
                return OpcXmlExporterFactory.CreateOpcXmlExporterArrayData(si, exportContext);
            }
            else if (siDataType.IsElementary || siDataType.IsString)
            {
                // Elementary types and strings both go to the elementary exporter.
                return OpcXmlExporterFactory.CreateOpcXmlExporterElementaryData(si, exportContext);
            }

            return opcXmlExporter; // null in all other cases, e.g. functions, block libraries, etc.
        }

        #region Create Structured Data Exporters

        /// <summary>
        /// Builds the exporter for one elementary or string variable; in type-export contexts its
        /// node name and parent id come from structure type names with prefixes, in data contexts
        /// from the full quoted names including parents.
        /// </summary>
        public static IOpcXmlExporter CreateOpcXmlExporterElementaryData(IStructureItem si, ExportContext exportContext)
        {
            // Naming convention for OPC Data Types:
            // Variable  prefix: VarI_<Name of Typeconstant>
            // Object    prefix: FBI_<Name of Typeconstant>
            // DataType  prefix: VarT_<Name of Typeconstant>
            // Object-Type prefix: FBT_<Name of Typeconstant>

            string dataTypeName = null;
            // Set in every case of the switch below; the data case uses an empty string for a root
            // item.
            string parentNodeIdLocal = null;
            switch (exportContext)
            {
                case ExportContext.TypeExportUDT:
                case ExportContext.TypeExportSDT:
                    // MemberVariable of UDT
                    // ParentNode Memberarray
                    dataTypeName = si.GetDataTypeNameForStructureType().WithVariablePrefix();
                    // The type-export contexts dereference si.Parent without a check, so the item
                    // must have a parent; a UDT or SDT member hangs under its parent's
                    // variable-type node.
                    parentNodeIdLocal = si.Parent.GetDataTypeNameForStructureType().WithVariableTypePrefix();
                    break;
                case ExportContext.TypeExportFB:
                    // MemberVariable of FB
                    dataTypeName = si.GetDataTypeNameForStructureType().WithVariablePrefix();
                    parentNodeIdLocal = si.Parent.GetDataTypeNameForStructureType();
                    // The parent's CTS type decides the parent prefix: a member directly inside an
                    // FB or SFB block is parented to that block's object-type node, any other
                    // parent type uses its variable-type node.
                    if (si.Parent.GetDataType().CtsDataType.Name.IsBlockFBorSFB())
                    {
                        parentNodeIdLocal = parentNodeIdLocal.WithObjectTypePrefix();
                    }
                    else
                    {
                        parentNodeIdLocal = parentNodeIdLocal.WithVariableTypePrefix();
                    }
                    break;
                case ExportContext.TypeExportImmediate:
                    dataTypeName = si.GetDataTypeNameForStructureType().WithVariablePrefix();
                    parentNodeIdLocal = si.Parent.GetDataTypeNameForStructureType().WithVariableTypePrefix();
                    break;
                default:
                    // Data contexts, and any context not listed, use the full quoted name with
                    // parents as node id.
                    dataTypeName = si.GetFullQuotedNameWithParents();
                    parentNodeIdLocal = si.Parent != null ? (si.Parent).GetFullQuotedNameWithParents() : String.Empty;
                    break;
            }

            // The CTS check is repeated on the type from GetDataType, because the name below is
            // read from it rather than from the DataType property checked earlier.
            IDataType dataType = si.GetDataType();
            if (!dataType.HasCtsDataType)
            {
                throw new OpcException(Feedback.MessageId.CC_OPC_UA_EXPORT_FAILED);
            }

            // Upper-cased with the invariant culture so the result does not depend on the
            // machine's locale; a CTS name "Int" becomes "INT".
            string upperdataType = dataType.CtsDataType.Name.ToUpper(CultureInfo.InvariantCulture);
            // For a tag the address range decides the parent: I, E, Q, A, MK and DB re-parent it
            // to the PLC node, an invalid range keeps the parent computed above, timers and
            // counters abort the export, and an unlisted enum value throws
            // NotImplementedException.
            if (si.IsTag())
            {
                WelratorAddressRange addressRange = si.GetWelratorAddressRange();
                switch (addressRange)
                {
                    case WelratorAddressRange.AddressRangeInvalid:
                        break;
                    case WelratorAddressRange.I:
                    case WelratorAddressRange.E:
                    case WelratorAddressRange.Q:
                    case WelratorAddressRange.A:
                    case WelratorAddressRange.MK:
                    case WelratorAddressRange.DB:
                        parentNodeIdLocal = OpcUAKnownNodes.PlcName;
                        break;
                    case WelratorAddressRange.Timer:
                    case WelratorAddressRange.Counter:
                        throw new OpcException(Feedback.MessageId.CC_OPC_UA_EXPORT_FAILED);
                    default:
                        throw new NotImplementedException(String.Format("Unknown value {0} in {1}", addressRange.ToString(), nameof(WelratorAddressRange)));
                }
            }

            return new OpcXmlExporterDataElementary(si, dataTypeName, upperdataType, parentNodeIdLocal, exportContext);
        }

        /// <summary>
        /// Builds the exporter for a top-level block; type contexts prefix the full quoted name and
        /// then fall through to the Data case, which picks the exporter class from the block's CTS
        /// type.
        /// </summary>
        public static IOpcXmlExporter CreateOpcXmlExporterForBlocks(IStructureItem si, ExportContext exportContext)
        {
            // Naming convention for OPC Data Types:
            // Variable  prefix: VarI_<Name of DataGroup>
            // Object    prefix: FBI_<Name of DataGroup>
            // DataType  prefix: VarT_<Name of DataGroup>
            // Object-Type prefix: FBT_<Name of DataGroup>

            // Example:
            // TestFB                   -> see def. of Object-Type component (FBT_TestFB)
            //  +- Funktion             -> nothing to export TestFB doesn't depend on data types
            //      +- "TestFB_1_DB"    -> Instance DB
            //      N TestFB            -> see def. of Object component (FBI_TestFB: HasTypeDefinition-Reference -> FBT_TestFB)

            string dataTypeName = si.GetFullQuotedNameWithParents();
            string parentDataTypeName = (si.Parent != null) ? (si.Parent).GetFullQuotedNameWithParents() : null;

            switch (exportContext)
            {
                // UDT and SDT type exports prefix the name as a variable type and continue in the
                // Data case via goto, so all type contexts share the class selection below.
                case ExportContext.TypeExportUDT:
                case ExportContext.TypeExportSDT:
                    dataTypeName = dataTypeName.WithVariableTypePrefix();
                    goto case ExportContext.Data;

                // FB type exports take the object-type prefix before the shared class selection.
                case ExportContext.TypeExportFB:
                    dataTypeName = dataTypeName.WithObjectTypePrefix();
                    goto case ExportContext.Data;

                // Block data
                case ExportContext.Data:
                {
                    string ctsDataTypeName = si.DataType.CtsDataType.RealName();
                    IStructDataType dataType = si.DataType.Struct;
                    // A struct derived from another CTS type is a DB whose layout comes from a
                    // type; the base type's real name decides between instance DB, typed global
                    // DB, no export and failure.
                    if (dataType.IsDerivedFromCtsDataType)
                    {
                        // instance DB of given type
                        string baseCtsTypeName = dataType.DerivedFromCtsDataType.RealName();
                        string baseDataTypeName = ((IStructDataType)dataType.DerivedFromCtsDataType).RealName();

                        if (baseCtsTypeName.IsBlockFBorSFB())
                        {
                            // In the plain Data context an instance DB is handed DataFB so its
                            // children are exported as FB data; a type-export context passes
                            // through unchanged. Example: "TestFB_1_DB" derived from an FB type
                            // with context Data gets an OpcXmlExporterInstanceDB with DataFB.
                            return new OpcXmlExporterInstanceDB(si, dataTypeName, baseDataTypeName, exportContext == ExportContext.Data ? ExportContext.DataFB : exportContext);
                        }
                        else if (baseCtsTypeName == "Block_UDT" || baseCtsTypeName.IsBlockSDT())
                        {
                            // A DB based on a UDT or SDT is exported the same way as a plain
                            // global DB.
                            return new OpcXmlExporterGlobalDB(si, dataTypeName, exportContext);
                        }
                        else if (baseCtsTypeName == "Block_FBT")
                        {
                            return null;
                        }
                        else
                        {
                            // Any other base type cannot be mapped and stops the export with an
                            // OpcException.
                            throw new OpcException(Feedback.MessageId.CC_OPC_UA_EXPORT_FAILED);
                        }
                    }

                    // Handling of special cases

                    // Global DB (--> OpcXmlExporterGlobalDB)
                    if (ctsDataTypeName == "Block_DB")
                    {
                        // Non-derived types are matched on their own CTS name; a plain global DB
                        // gets the global DB exporter with the possibly prefixed name.
                        return new OpcXmlExporterGlobalDB(si, dataTypeName, exportContext);
                    }

                    // FBs and UDTs with static members
                    //  UDTs -> OpcXmlExporterTypeUDT
                    //  FBs  -> OpcXmlExporterTypeFB
                    else if (ctsDataTypeName == "Block_UDT")
                    {
                        // The UDT and SDT type exporters receive only the item and context, not
                        // the prefixed name computed above.
                        return new OpcXmlExporterTypeUDT(si, exportContext);
                    }
                    else if (ctsDataTypeName.IsBlockFBorSFB())
                    {
                        return new OpcXmlExporterTypeFB(si, dataTypeName, exportContext);
                    }
                    else if (ctsDataTypeName == "Block_FBT")
                    {
                        return null;
                    }
                    else if (ctsDataTypeName == "Block_SDT")
                    {
                        return new OpcXmlExporterTypeSDT(si, exportContext);
                    }

                    // Unrecognized non-derived block kinds are skipped, unlike the derived case
                    // above, which fails.
                    return null;
                }

                default:
                    // Contexts other than the three type exports and Data throw
                    // NotImplementedException, with the element name and its struct type name in
                    // the message.
                    throw new NotImplementedException("While exporting element \"" + dataTypeName + "\"(datatype :" + si.GetDataType().Struct.Name + "): Wrong export context:" + exportContext.ToString());
            }
        }

        /// <summary>
        /// Names an array element inside a type export: struct elements after their structure type,
        /// elementary and string elements after their upper-cased CTS name, so "Real" becomes
        /// "REAL"; any other element type or context yields null.
        /// </summary>
        private static IOpcXmlExporter CreateTypeArrayElementExporter(IStructureItem si, ExportContext exportContext)
        {
            if (exportContext == ExportContext.TypeExportArrayElement)
            {
                if (si.GetDataType().IsStruct)
                {
                    string dataTypeName = si.GetDataTypeNameForStructureType();
                    return new OpcXmlExporterTypeArrayElement(si, dataTypeName, exportContext);
                }
                else if (si.GetDataType().IsString || si.GetDataType().IsElementary)
                {
                    return new OpcXmlExporterTypeArrayElement(si, si.GetDataType().CtsDataType.Name.ToUpperInvariant(), exportContext);
                }
            }

            return null;
        }

        /// <summary>
        /// Builds the exporter for a struct-like variable: a UDT, SDT or Struct value or a
        /// multi-instance FB. It computes the parent id, adjusts names and context for type
        /// exports, then falls through to the Data case, where tag handling and the CTS name pick
        /// the exporter class.
        /// </summary>
        public static IOpcXmlExporter CreateOpcXmlExporterStructuredData(IStructureItem si, ExportContext exportContext, bool isArray = false)
        {
            // Naming convention for OPC Data Types:
            // Variable  prefix: VarI_<Name of DataGroup>
            // Object    prefix: FBI_<Name of DataGroup>
            // DataType  prefix: VarT_<Name of DataGroup>
            // Object-Type prefix: FBT_<Name of DataGroup>

            // Example:
            // TestFB                   -> see def. of Object-Type component (FBT_TestFB)
            //  +- Funktion             -> nothing to export TestFB doesn't depend on data types
            //      +- "TestFB_1_DB"    -> Instance DB
            //      N TestFB            -> see def. of Object component (FBI_TestFB: HasTypeDefinition-Reference -> FBT_TestFB)

            string dataTypeName = si.GetFullQuotedNameWithParents();
            // Root items keep an empty parent id.
            string parentNodeIdLocal = "";
            if (si.Parent != null)
            {
                // When the parent is an array, the array level is skipped and the grandparent's
                // name becomes the parent id, which requires the array itself to have a parent.
                if (si.Parent.DataType.IsArray)
                {
                    parentNodeIdLocal = si.Parent.Parent.GetFullQuotedNameWithParents();
                }
                else
                {
                    parentNodeIdLocal = si.Parent.GetFullQuotedNameWithParents();
                }
            }

            // TypeExportArrayFB is folded into TypeExportFB so it gets the FB naming below; the FB
            // branch sets it back for arrays of multi-instances.
            if (exportContext == ExportContext.TypeExportArrayFB)
            {
                exportContext = ExportContext.TypeExportFB;
            }
            switch (exportContext)
            {
                case ExportContext.TypeExportImmediate:
                case ExportContext.TypeExportUDT:
                case ExportContext.TypeExportSDT:
                    // MemberVariable of a UDT
                    // Parent: UDT or MemberArray of UDT
                    dataTypeName = dataTypeName.WithVariablePrefix();
                    // The parent id computed above is replaced by the parent's structure type name
                    // with the variable-type prefix, so si.Parent must be non-null in these
                    // contexts.
                    parentNodeIdLocal = si.Parent.GetDataTypeNameForStructureType().WithVariableTypePrefix();
                    goto case ExportContext.Data;

                case ExportContext.TypeExportFB:
                    // A multi-instance FB or SFB is named as an object, any other member as a
                    // variable.
                    if (si.GetDataType().CtsDataType.Name.IsMultiFBorSFB())
                    {
                        dataTypeName = dataTypeName.WithObjectPrefix();
                    }
                    else
                    {
                        dataTypeName = dataTypeName.WithVariablePrefix();
                    }
                    // The parent prefix follows the parent's CTS type: an FB or SFB block gives
                    // the object-type prefix, a multi-instance the object prefix, anything else
                    // the variable-type prefix.
                    if (si.Parent.GetDataType().CtsDataType.Name.IsBlockFBorSFB())
                    {
                        parentNodeIdLocal = parentNodeIdLocal.WithObjectTypePrefix();
                        // An array of multi-instances directly inside an FB switches the context
                        // back to TypeExportArrayFB, one of the contexts in which
                        // OpcXmlExporterMultiFB traverses its children.
                        if (si.DataType.IsArray && si.GetDataType().CtsDataType.Name.IsMultiFBorSFB())
                        {
                            exportContext = ExportContext.TypeExportArrayFB;
                        }
                    }
                    else if (si.Parent.GetDataType().CtsDataType.Name.IsMultiFBorSFB())
                    {
                        parentNodeIdLocal = parentNodeIdLocal.WithObjectPrefix();
                    }
                    else
                    {
                        parentNodeIdLocal = parentNodeIdLocal.WithVariableTypePrefix();
                    }
                    goto case ExportContext.Data;

                // Block data
                case ExportContext.Data:
                case ExportContext.DataUDT:
                case ExportContext.DataSDT:
                case ExportContext.DataFB:
                {
                    // Tags are re-parented exactly as in the elementary method: I, E, Q, A, MK and
                    // DB go under the PLC node, timers and counters fail, unknown values throw.
                    if (si.IsTag())
                    {
                        WelratorAddressRange addressRange = si.GetWelratorAddressRange();
                        switch (addressRange)
                        {
                            case WelratorAddressRange.AddressRangeInvalid:
                                break;
                            case WelratorAddressRange.I:
                            case WelratorAddressRange.E:
                            case WelratorAddressRange.Q:
                            case WelratorAddressRange.A:
                            case WelratorAddressRange.MK:
                            case WelratorAddressRange.DB:
                                parentNodeIdLocal = OpcUAKnownNodes.PlcName;
                                break;
                            case WelratorAddressRange.Timer:
                            case WelratorAddressRange.Counter:
                                throw new OpcException(Feedback.MessageId.CC_OPC_UA_EXPORT_FAILED);
                            default:
                                throw new NotImplementedException(String.Format("Unknown value {0} in {1}", addressRange.ToString(), nameof(WelratorAddressRange)));
                        }
                    }
                    // The real CTS name selects the class; a plain Data context is narrowed to
                    // DataUDT or DataSDT for UDT and SDT values, while other contexts pass
                    // through.
                    string ctsDataTypeName = si.GetDataType().CtsDataType.RealName();

                    // Object-Type Components
                    if (ctsDataTypeName == "Block_UDT")
                        return new OpcXmlExporterDataUDT(si, dataTypeName, parentNodeIdLocal, exportContext == ExportContext.Data ? ExportContext.DataUDT : exportContext);
                    if (ctsDataTypeName.IsBlockSDT())
                        return new OpcXmlExporterDataSDT(si, dataTypeName, parentNodeIdLocal, exportContext == ExportContext.Data ? ExportContext.DataSDT : exportContext);
                    if (ctsDataTypeName == "Struct")
                        return new OpcXmlExporterDataStructArray(si, dataTypeName, parentNodeIdLocal, exportContext);
                    // Multi-instances also receive the structure type name, which
                    // OpcXmlExporterMultiFB uses as the base of its object-type node id.
                    if (ctsDataTypeName.IsMultiFBorSFB())
                        return new OpcXmlExporterMultiFB(si, dataTypeName, si.GetDataTypeNameForStructureType(), parentNodeIdLocal, exportContext);
                    // Multi_FBT values get no exporter; any other CTS name stops the export with
                    // an OpcException.
                    if (ctsDataTypeName == "Multi_FBT")
                        return null;

                    throw new OpcException(Feedback.MessageId.CC_OPC_UA_EXPORT_FAILED);
                }
                default:
                    // Remaining contexts, such as TypeExportArrayElement, throw
                    // NotImplementedException.
                    throw new NotImplementedException("While exporting element \"" + dataTypeName + "\"(datatype :" + si.GetDataType().Struct.Name + "): Wrong export context:" + exportContext.ToString());
            }
        }

        /// <summary>
        /// Routes an array by the type GetDataType reports rather than by the DataType property
        /// that was found to be an array: elementary goes to the elementary exporter, struct to the
        /// structured one with the same item and context, anything else stops the export.
        /// </summary>
        public static IOpcXmlExporter CreateOpcXmlExporterArrayData(IStructureItem si, ExportContext exportContext)
        {
            if (si == null)
            {
                throw new System.ArgumentNullException("si");
            }

            // Extensions to cope with array in array issue...
            IDataType arrayDataType = si.GetDataType();

            // is array elementary? 
            if (arrayDataType.IsElementary)
            {
                return OpcXmlExporterFactory.CreateOpcXmlExporterElementaryData(si, exportContext);
            }
            // array of structured data (UDT, STRING[], etc...)
            else if (arrayDataType.IsStruct)
            {
                return OpcXmlExporterFactory.CreateOpcXmlExporterStructuredData(si, exportContext, true);
            }

            throw new OpcException(Feedback.MessageId.CC_OPC_UA_EXPORT_FAILED);
        }
        #endregion
    }
}
