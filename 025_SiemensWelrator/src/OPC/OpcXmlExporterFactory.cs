using System;
using System.Xml;
using Siemens.Welrator.Lang.Common.Interfaces;

using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.DomainServices.StructureProvider.TypeSystem;
using Siemens.Automation.ObjectFrame;
using Feedback = Siemens.Automation.ReleaseManagement.Feedback;

using Siemens.Welrator.OPC.ServerMethodHandling;

namespace Siemens.Welrator.OPC
{
    /* Factory for OpcXmlExporter */
    internal static class OpcXmlExporterFactory
    {
        /// <summary>
        /// Set only by CreateOpcXmlExporterForPLC and cleared by ExportServerMethod, so the PLC
        /// factory must run before any DataFB item is passed to CreateOpcXmlExporter, and
        /// ExportServerMethod must come last.
        /// </summary>
        static IUAMethodDataCollector m_UAMCollector;
        public static IOpcXmlExporter CreateOpcXmlExporterForPLC( ICoreObject controllerTarget, OPCSettings settings, NameObjectCollection commandArgs)
        {
            // A new collector per PLC export means method data from an earlier export is never
            // carried into the next one.
            m_UAMCollector = new UAMethodDataCollector(commandArgs);
            return new OpcXmlExporterPLC(controllerTarget, settings, commandArgs);
        }

        public static IOpcXmlExporter CreateOpcXmlExporter(IStructureItem item, ExportContext exportContext)
        {
            // The abort check comes before all other work, so a requested abort stops the export
            // even for an item that would be skipped.
            OPCCommandTarget.AbortExportIfRequested();

            IOpcXmlExporter opcXmlExporter = null;

            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            var dataType = item.DataType;
            // Export, for each block, the server method declared in the implementation section
            if (OpcUAKnownNodes.IsConfigurationCompactibleForServerMethod && dataType.IsStruct && exportContext == ExportContext.DataFB)
            {
                // Methods are collected before the children check below, so a function block whose
                // members are all hidden still contributes its server methods.
                m_UAMCollector.CollectMethodImplementations(item);
            }

            var accessInfoForOpc = item.Access[Consumer.Opc];
            // Items with nothing exportable return null; callers must accept a null exporter.
            if (!OpcUaStructureItemExtension.CheckChildrenCondition(item))
            {
                // Do not create exporter if there are no children to be exported or if the structure item is not visible
                return null;
            }
            // Every branch below reads CtsDataType, so an item without one fails here with the
            // generic export error.
            if (!item.DataType.HasCtsDataType)
            {
                throw new OpcException(Feedback.MessageId.CC_OPC_UA_EXPORT_FAILED);
            }

            // Dictionary collection runs before the exporter is chosen, so every struct reached is
            // registered, including one whose exporter turns out to be null.
            if (OpcUAKnownNodes.IsProjectVersionCompactibleForDTD && dataType.IsStruct)
            {
                // collect types of DTD
                CollectDataTypeDictionaryTypes(item, exportContext);
            }

            // PLC Blocks no longer have a parent, they are the global root object of a project tree
            if( item.Parent == null && !item.IsTag())
            {
                // A block has no parent, but a top-level tag also has none; IsTag keeps tags on
                // the member path below.
                opcXmlExporter = CreateOpcXmlExporterForBlocks(item, exportContext);
            }
            else
            {
                // PLC tags and block members have parents
                if (dataType.IsStruct)
                {
                    opcXmlExporter = CreateOpcXmlExporterStructuredData(item, exportContext);
                }
                else if (dataType.IsArray)
                {
                    opcXmlExporter = CreateOpcXmlExporterArrayData(item, exportContext);
                }
                else if (dataType.IsElementary || dataType.IsString)
                {
                    opcXmlExporter = CreateOpcXmlExporterElementaryData(item, exportContext);
                }
            }

            // Null when the data type is neither struct, array, elementary nor string.
            return opcXmlExporter;
        }

        /// <summary>
        /// Export the method and the reference between the FB and the method into methods.xml file
        /// </summary>
        /// <param name="xmlWriter"></param>
        public static void ExportServerMethod(XmlWriter xmlWriter)
        {
            // When server methods are not supported, the collected data is dropped without writing
            // anything.
            if (OpcUAKnownNodes.IsConfigurationCompactibleForServerMethod)
            {
                var uaMethodExporter = new UAMethodExporter();
                m_UAMCollector.Export(xmlWriter, uaMethodExporter);
            }
            // Clearing the collector means a later DataFB item needs a new
            // CreateOpcXmlExporterForPLC call first.
            m_UAMCollector = null;
        }

        /* Export method for DataTypeDictionary */
        public static OpcXmlExporterBinarySchema ExportDataTypeDictionaryEncoding()
        {
            return new OpcXmlExporterBinarySchema();
        }


        /* Add the struct types in the list of types to be exported */
        private static void CollectDataTypeDictionaryTypes(IStructureItem item, ExportContext exportContext)
        {
            // Type exports register only the root type; data exports register nested structs.
            // Other contexts register nothing.
            switch (exportContext)
            {
                case ExportContext.TypeExportUDT:
                case ExportContext.TypeExportSDT:
                    if (item.Parent == null)
                    {
                        UpdateDataTypeDictionary(item);
                    }
                    break;

                case ExportContext.Data:
                case ExportContext.DataUDT:
                case ExportContext.DataSDT:
                case ExportContext.DataFB:
                case ExportContext.TypeExportFB:
                    if (item.Parent != null && item.DataType.CtsDataType.RealName() == "Struct")
                    {
                        if (item.Parent.DataType.CtsDataType.RealName() == "Struct")
                        {
                            // A struct nested in a struct is added only if its parent was already
                            // added, so the dictionary holds only connected chains from the top.
                            if (OpcUAKnownNodes.DataTypeDictionary.Contains(item.Parent))
                            {
                                UpdateDataTypeDictionary(item);
                            }
                        }
                        else if (item.Parent.DataType.CtsDataType.RealName() == "Array")
                        {
                            // All elements of an array share one type, so element 0 stands for the
                            // whole array and is added only once.
                            item = item.Parent.Children[0];
                            if (!OpcUAKnownNodes.DataTypeDictionary.Contains(item))
                            {
                                UpdateDataTypeDictionary(item);
                            }
                        }
                        else
                        {
                            UpdateDataTypeDictionary(item);
                        }
                    }
                    break;
            }
        }

        private static void UpdateDataTypeDictionary(IStructureItem item)
        {
            // A struct with any child that cannot be accessed is left out of the dictionary.
            if (item.HasOnlyAccessibleChildren())
            {
                OpcUAKnownNodes.DataTypeDictionary.Add(item);
            }


        }

        /* Create OpcXmlExporter for DB and PLCTags elementary members */
        static IOpcXmlExporter CreateOpcXmlExporterElementaryData(IStructureItem si, ExportContext exportContext)
        {
            string fullParentItemNameWithQuotes = null;
            string typeName = null;

            switch (exportContext)
            {
                case ExportContext.TypeExportStruct:
                case ExportContext.TypeExportUDT:
                case ExportContext.TypeExportSDT:
                    // Get fullParentItemNameWithQuotes and typeName
                    // The variable will be named using the variable declaration
                    fullParentItemNameWithQuotes = si.GetDataTypeNameForStructureType(true).WithVariablePrefix();
                    // Type contexts use the parent's type name without quotes as the parent node,
                    // not the parent's instance path.
                    typeName = si.Parent.GetDataTypeNameForStructureType(false).WithVariableTypePrefix();
                    break;

                case ExportContext.TypeExportFB:
                    fullParentItemNameWithQuotes = si.GetDataTypeNameForStructureType(true).WithVariablePrefix();
                    typeName = si.Parent.GetDataTypeNameForStructureType(true);
                    // An FB or SFB parent is an object type; any other parent is a variable type.
                    if (si.Parent.GetDataType().CtsDataType.RealName().IsBlockFBorSFB())
                    {
                        typeName = typeName.WithObjectTypePrefix();
                    }
                    else
                    {
                        typeName = typeName.WithVariableTypePrefix();
                    }
                    break;

                case ExportContext.Data:
                default:
                    fullParentItemNameWithQuotes = si.GetFullQuotedNameWithParents();
                    // A top-level member gets an empty parent name.
                    typeName = si.Parent == null ? string.Empty : si.Parent.GetFullQuotedNameWithParents();
                    break;
            }
            var siDataType = si.GetDataType();
            if (!siDataType.HasCtsDataType)
            {
                throw new OpcException(Feedback.MessageId.CC_OPC_UA_EXPORT_FAILED);
            }
            // The type name is upper-cased with the invariant culture, so the result does not
            // depend on the machine's locale.
            var siCtsDatatypeRealName = siDataType.CtsDataType.RealName().ToUpper(System.Globalization.CultureInfo.InvariantCulture);
            // For tags, the parent node comes from the address area and replaces the name chosen
            // above, e.g. Input becomes "Inputs", and Memory stays "Memory".
            if (si.IsTag())
            {
                var range = si.GetSimaticAddressRange();
                switch (range)
                {
                    case SimaticAddressRange.Undefined:
                        break;
                    case SimaticAddressRange.Input:
                    case SimaticAddressRange.Output:
                    case SimaticAddressRange.Temporary:
                    case SimaticAddressRange.Peripheral:
                        typeName = range.ToString() + "s";
                        break;
                    case SimaticAddressRange.Memory:
                        typeName = "Memory";
                        break;
                    case SimaticAddressRange.Counter:
                    case SimaticAddressRange.Timer:
                        // Counter and timer tags cannot be exported and stop the whole export.
                        throw new OpcException(Feedback.MessageId.CC_OPC_UA_EXPORT_FAILED);
                    default:
                        throw new System.NotImplementedException(string.Format("Unknown value {0} in {1}", range.ToString(), (nameof(SimaticAddressRange))));
                }
            }

            return new OpcXmlExporterDataElementary(si, fullParentItemNameWithQuotes, siCtsDatatypeRealName, typeName, exportContext);
        }


        /* Create OpcXmlExporter for blocks structured members */
        static IOpcXmlExporter CreateOpcXmlExporterForBlocks(IStructureItem si, ExportContext exportContext)
        {
            // The data in the DB is the struct type from the UDT
            // Expected xml node: <var name="MyUDT" type="Siemens UDT1" />
            string name = si.GetFullQuotedNameWithParents();
            string typeName = si.Parent == null ? "" : si.Parent.GetFullQuotedNameWithParents();

            // if UDT
            // declaration of a variable of the struct type of the UDT
            // Expected xml node: <var name="MyUDT" type="Siemens UDT1" />

            switch (exportContext)
            {
                case ExportContext.TypeExportUDT:
                case ExportContext.TypeExportSDT:
                    name = name.WithVariableTypePrefix();
                    // The goto passes the prefixed name on, so Data handling is shared by type and
                    // data exports.
                    goto case ExportContext.Data;
                case ExportContext.TypeExportFB:
                    name = name.WithObjectTypePrefix();
                    goto case ExportContext.Data;

                case ExportContext.Data:
                    var baseTypeName = si.DataType.CtsDataType.RealName();
                    var structType = si.DataType.Struct;
                    if (structType.IsDerivedFromCtsDataType)
                    {
                        var derivedFromBlockType = structType.DerivedFromCtsDataType.RealName();
                        var derivedFromInstanceType = ((IStructDataType)structType.DerivedFromCtsDataType).RealName();

                        if (derivedFromBlockType.IsBlockFBorSFB())
                        {
                            // instance DB
                            return new OpcXmlExporterInstanceDB(si, name, derivedFromInstanceType, exportContext == ExportContext.Data ? ExportContext.DataFB : exportContext);
                        }
                        else if (derivedFromBlockType == "Block_UDT" || derivedFromBlockType.IsBlockSDT())
                        {
                            // global DB
                            if (OpcUAKnownNodes.m_IdentityService!=null&&OpcUAKnownNodes.m_IdentityService.IsPotentialComplexType(si))
                            {
                                // Return OpcXmlExporter that will be responsible for exporting the convertable structure type and its members
                                return new Siemens.Welrator.Lang.IPI.DOL.OPC.OpcXmlExporterConvertableType(si, name, "DataBlocksGlobal", exportContext);
                            }
                            else
                            {
                                return new OpcXmlExporterGlobalDB(si, name, exportContext);
                            }

                        }
                        else
                        {
                            throw new OpcException(Feedback.MessageId.CC_OPC_UA_EXPORT_FAILED);
                        }
                    }
                    else
                    {
                        // Blocks not derived from a CTS type are chosen by their base name; any
                        // other name falls through and returns null.
                        if (baseTypeName == "Block_DB")
                        {
                            // global DB
                            return new OpcXmlExporterGlobalDB(si, name, exportContext);
                        }
                        else if (baseTypeName == "Block_UDT")
                        {
                            // nested UDT
                            if (OpcUAKnownNodes.m_IdentityService != null && OpcUAKnownNodes.m_IdentityService.IsPotentialComplexType(si))
                            {
                                return new Siemens.Welrator.Lang.IPI.DOL.OPC.OpcXmlExporterConvertableType(si, name, typeName, exportContext);
                            }
                            return new OpcXmlExporterTypeUDT(si, exportContext);
                        }
                        else if (baseTypeName.IsBlockFBorSFB())
                        {
                            // instance DB
                            return new OpcXmlExporterTypeFB(si, exportContext);
                        }
                        else if (baseTypeName == "Block_FBT")
                        {
                            //exporter for FBT
                            return null;
                        }
                        else if (baseTypeName == "Block_SDT")
                        {
                            // nested SDT
                            return new OpcXmlExporterTypeSDT(si, exportContext);
                        }
                    }
                    break;

                default:
                    // The struct name is quoted in the message so the failing element can be
                    // found.
                    throw new System.NotImplementedException("While exporting element \"" + name + "\"(datatype :" + si.GetDataType().Struct.Name.GetQuotedString() + "): Wrong export context:" + exportContext.ToString());
            }
            return null;
        }


        /* Create OpcXmlExporter for structured members of blocks*/
        static IOpcXmlExporter CreateOpcXmlExporterStructuredData(IStructureItem si, ExportContext exportContext)
        {
            // The data in the DB is the struct type from the UDT
            // Expected xml node: <var name="MyUDT" type="Siemens UDT1" />
            string name = si.GetFullQuotedNameWithParents();
            string typeName = si.Parent == null ? "" : si.Parent.GetFullQuotedNameWithParents();

            // If the exportContext is TypeExportArrayFB this is not the main loop that will create the element to be exported
            // because the array in FB has been already managed during the TypeExportFB loop
            // So for those child items of the array, we will export them as TypeExportFB to retrieve standard fonctions behavior
            if (exportContext == ExportContext.TypeExportArrayFB)
            {
                // Array elements inside an FB were already handled by the TypeExportFB pass, so
                // they are exported as plain TypeExportFB here.
                exportContext = ExportContext.TypeExportFB;
            }

            // if UDT
            // declaration of a variable of the struct type of the UDT
            // Expected xml node: <var name="MyUDT" type="Siemens UDT1" />
            switch (exportContext)
            {
                case ExportContext.TypeExportStruct:
                    name = si.GetFullQuotedNameWithParentforStructedVariableHasChildOfVariableTypeForStruct().WithVariablePrefix();
                    typeName = si.Parent.GetDataTypeNameForStructureType(false).WithVariableTypePrefix();
                    goto case ExportContext.Data;

                case ExportContext.TypeExportUDT:
                case ExportContext.TypeExportSDT:
                    name = name.WithVariablePrefix();
                    typeName = si.Parent.GetDataTypeNameForStructureType(false).WithVariableTypePrefix();
                    goto case ExportContext.Data;

                case ExportContext.TypeExportFB:
                    if (si.GetDataType().CtsDataType.RealName().IsMultiFBorSFB())
                    {
                        name = name.WithObjectPrefix();
                    }
                    else
                    {
                        name = name.WithVariablePrefix();
                    }
                    // The parent's kind chooses the type prefix: FB or SFB gives an object type,
                    // multi-instance FB an object, anything else a variable type.
                    if (si.Parent.GetDataType().CtsDataType.RealName().IsBlockFBorSFB())
                    {
                        typeName = typeName.WithObjectTypePrefix();
                        if (si.DataType.IsArray && si.GetDataType().CtsDataType.RealName().IsMultiFBorSFB())
                        {
                            // If the item is an array this is a struct and for this item a single CreateOpcXmlExporterStructuredData is called.
                            // We use the ExportContext.TypeExportArrayFB to specify that exportcontext and we will in this case export it as a TypeExportFB
                            exportContext = ExportContext.TypeExportArrayFB;
                        }
                    }
                    else
                    {
                        // Case of MULTIFB
                        if (si.Parent.GetDataType().CtsDataType.RealName().IsMultiFBorSFB())
                        {
                            typeName = typeName.WithObjectPrefix();
                        }
                        else
                        {
                            typeName = typeName.WithVariableTypePrefix();
                        }
                    }
                    goto case ExportContext.Data;


                case ExportContext.Data:
                case ExportContext.DataUDT:
                case ExportContext.DataSDT:
                case ExportContext.DataFB:
                    // if an UDT declaration (with or wo sub structure)
                    //      assume the UDT struct type is within an DB
                    //      the struct type is determined by the udt type
                    //
                    // Content of the DB is one struct type
                    // Expected xml node: <var name="#MyUDT" type="typeUDT"/>
                    Feedback.MessageId message = Feedback.MessageId.CC_OPC_UA_EXPORT_FAILED;
                    if (si.IsTag())
                    {
                        var range = si.GetSimaticAddressRange();
                        switch (range)
                        {
                            case SimaticAddressRange.Undefined:
                                break;
                            case SimaticAddressRange.Input:
                            case SimaticAddressRange.Output:
                            case SimaticAddressRange.Temporary:
                            case SimaticAddressRange.Peripheral:
                                typeName = range.ToString() + "s";
                                break;
                            case SimaticAddressRange.Memory:
                                typeName = "Memory";
                                break;
                            case SimaticAddressRange.Counter:
                            case SimaticAddressRange.Timer:
                                throw new OpcException(message);
                            default:
                                throw new System.NotImplementedException(string.Format("Unknown value {0} in {1}", range.ToString(), (nameof(SimaticAddressRange))));
                        }
                    }

                    var ctsDatatypeRealName = si.GetDataType().CtsDataType.RealName();
                    // This datatype is a complex type and will need an XmlExporter for dealing with Bits members
                    if (OpcUAKnownNodes.m_IdentityService.IsPotentialComplexType(si))
                    {
                        return new Siemens.Welrator.Lang.IPI.DOL.OPC.OpcXmlExporterConvertableType(si, name, typeName, exportContext);
                    }
                    if (ctsDatatypeRealName == "Block_UDT")
                    {
                        //nested UDT
                        var context = exportContext == ExportContext.Data ? ExportContext.DataUDT : exportContext;
                        return new OpcXmlExporterDataUDT(si, name, typeName, context);
                    }
                    else if (ctsDatatypeRealName.IsBlockSDT())
                    {
                        //nested SDT
                        var context = exportContext == ExportContext.Data ? ExportContext.DataSDT : exportContext;
                        return new OpcXmlExporterDataSDT(si, name, typeName, context);
                    }
                    else if (ctsDatatypeRealName == "Struct")
                    {
                        //struct without children (e.g. empty struct in a UDT)
                        return new OpcXmlExporterDataStruct(si, name, typeName, exportContext);
                    }
                    else if (ctsDatatypeRealName.IsMultiFBorSFB())
                    {
                        // nested FB
                        var instanceDB = si.GetDataTypeNameForStructureType(false);
                        return new OpcXmlExporterMultiFB(si, name, instanceDB, typeName, exportContext);
                    }
                    // A struct-kind type outside UDT, SDT, Struct or multi-FB cannot be exported.
                    throw new OpcException(message);

                default:
                    throw new System.NotImplementedException("While exporting element \"" + name + "\"(datatype :" + si.GetDataType().Struct.Name.GetQuotedString() + "): Wrong export context:" + exportContext.ToString());
            }
        }


        // Creates the Xml Exporters for expanded array items
        static IOpcXmlExporter CreateOpcXmlExporterArrayData(IStructureItem si, ExportContext exportContext)
        {
            if (si == null)
            {
                throw new ArgumentNullException("si");
            }

            var siDataType = si.GetDataType();

            // An array element is sent to the elementary or struct path; arrays of any other
            // element type fail.
            if (siDataType.IsElementary)
            {
                return CreateOpcXmlExporterElementaryData(si, exportContext);
            }
            if (siDataType.IsStruct)
            {
                return CreateOpcXmlExporterStructuredData(si, exportContext);
            }
            else
            {
                throw new OpcException(Feedback.MessageId.CC_OPC_UA_EXPORT_FAILED);
            }
        }
    }
}
