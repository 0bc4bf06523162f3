/*
 * Parses one version of the identifier XML export format into IdentXmlType object trees. The
 * string entry point builds hardened reader settings, attaches the XSD found under the platform
 * root directory when it exists, and hands the reader to the reader-based ReadIdentData. That
 * method reads the Ident element's attributes, its cross-reference info and one Access child.
 * ReadAccess chooses a Read* helper by the child element's name; the helpers pull attributes,
 * deserialize type strings through the shared serializer and recurse into nested Ident elements
 * for indexes, addresses, alarms and referenced operands. Every helper works on the same
 * forward-only reader, so each must stop where its caller's loop expects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Xml;
using Siemens.Automation.Utilities.ErrorHandling;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal;
using Siemens.Welrator.Lang.Block.Compiler.Internal;
using Siemens.Welrator.Lang.BlockProperties.DOLExternal.Interfaces;
using Siemens.Welrator.Lang.CrossReference.DOLExternal.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.Interfaces;
using Siemens.Welrator.Lang.NamedValueTypes.DOLInternal.DomainObjects;
using Siemens.Welrator.Lang.NamedValueTypes.DOLInternal.Utilities;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.IdentManager;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Automation.DomainModel;

namespace Siemens.Welrator.Lang.IdentManager.DOL.ExportImport
{
    /// <summary>
    /// Implements IIdentXmlReader for this format version. An instance holds the parse constants,
    /// the type factory, the type string serializer, the last reader settings and a lazily created
    /// instruction helper. ReadBlockInterfaceInfoData creates a second instance with the same
    /// constructor arguments to parse embedded idents.
    /// </summary>
    internal class IdentXmlReaderV15_0_0_1 : IIdentXmlReader
    {
        // The Xsd is available under the following path. The relative path needs to be appended to the root dir of the PlatformEnvironment.
        private const string    s_RelativeXsdPathV15 = @"Schema\IdentManager\V15\IdentImportExport.xsd";
        /// <summary>
        /// Captured once in the constructor from the platform environment; GetXsdFilePath appends
        /// the relative schema path to it, so a later change of the platform root is not seen by
        /// this instance.
        /// </summary>
        private readonly string m_PERootDir;
        /// <summary>
        /// Stays null until the first Instruction access, when the ReadInstructionXmlData property
        /// creates it; every later Instruction read by this instance reuses the same helper.
        /// </summary>
        private ReadInstructionXmlData? m_ReadInstructionXmlData;
        /// <summary>
        /// Factory for the IInitInfo objects that carry constant values, index values and named
        /// value defaults. It is the only constructor argument checked for null.
        /// </summary>
        private readonly IParseConstants m_ParseConstants;
        /// <summary>
        /// Converts the TDF/TD and ATDF/ATD attribute pairs into IImType objects; it is created
        /// once per reader instance and shared by CreateImTypeFromXml and CreateImArrayTypeFromXml.
        /// </summary>
        private readonly IImTypeStringSerializer                m_ImTypeStringSerializer;
        /// <summary>
        /// Stored only so that the nested reader built in ReadBlockInterfaceInfoData receives the
        /// same factory as this one.
        /// </summary>
        private readonly IImTypeFactory m_TypeFactory;

        /// <summary>
        /// Gets or sets the current XmlReaderSettings
        /// </summary>
        public XmlReaderSettings XmlReaderSetting { get; set; }

        /// <summary>
        /// When true, the string-based ReadIdentData skips schema validation even if the XSD file
        /// exists. The flag is passed on unchanged to nested readers.
        /// </summary>
        private bool ExectutedInCreateSysLibMode { get; }

        /// <summary>
        /// The null-coalescing assignment creates the helper on first access and stores it in the
        /// backing field, so all Instruction reads of one reader instance share its state.
        /// </summary>
        private ReadInstructionXmlData ReadInstructionXmlData => m_ReadInstructionXmlData ?? (m_ReadInstructionXmlData = new ReadInstructionXmlData());

        /// <summary>
        /// Creates an instance of IdentXmlReaderV15_0_0_1
        /// </summary>
        /// <param name="typeFactory">Optional: type factory; if not passed we use the default type factory</param>
        public IdentXmlReaderV15_0_0_1(IParseConstants parseConstants, bool insideCreateSyslib, IImTypeFactory typeFactory)
        {
            // An ArgumentNullException is thrown at once here, so no instance can exist without
            // parse constants; typeFactory and the mode flag are stored exactly as given.
            m_ParseConstants = parseConstants ?? throw new ArgumentNullException(nameof(parseConstants));
            this.m_PERootDir = PlatformEnvironment.RootDirectory;
            this.ExectutedInCreateSysLibMode = insideCreateSyslib;
            this.m_TypeFactory = typeFactory;

            m_ImTypeStringSerializer = new ImTypeStringSerializer(typeFactory, null);
        }

        #region Reader functions

        /// <summary>
        /// Read xml data into IdentXmlType
        /// </summary>
        /// <param name="reader"> XmlReader to read the data. </param>
        /// <returns> The ident data read from the given xml reader. </returns>
        public IdentXmlType ReadIdentData(XmlReader reader)
        {
            // Parse node tag Ident
            while (reader.Name != "Ident" && !reader.EOF)
            {
                // Skips forward node by node until a node named Ident, start or end, or the end of
                // input. At end of input the attribute reads below find no Scope attribute, and
                // Enum.Parse then throws.
                reader.Read();
            }

            IdentXmlType identData = new IdentXmlType();

            // Read the attributes of the Ident
            this.ReadIdentAttributes(identData, reader);

            // Read the cross reference infos and the access information
            while (reader.Read())
            {
                // read the end of the ident - done
                if (reader.Name == "Ident" && reader.NodeType == XmlNodeType.EndElement)
                {
                    // The Ident end tag ends the loop. An Ident with neither CrossRefInfo nor
                    // Access children therefore returns with only its attributes filled.
                    break;
                }

                if (reader.IsStartElement() && reader.Name == "CrossRefInfo")
                {
                    // The shared helper consumes the CrossRefInfo content. Whatever node it leaves
                    // the reader on is the one this loop tests next, which is why the Access test
                    // follows without an intermediate Read.
                    identData.XRefLocations = GeneralIdentManagerXml.ReadCrossRefInfos(reader, 0);
                }

                if (reader.IsStartElement() && reader.Name == "Access")
                {
                    // The Version parsed from this Ident's attributes is passed down because
                    // instruction parsing depends on it.
                    identData.Access = this.ReadAccess(reader, identData.Version);

                    // Returns directly after Access, so the Ident end tag is still ahead of the
                    // reader. Callers such as ReadAccessObject and ReadIdentData's own recursion
                    // rely on continuing their scan from this position.
                    break;
                }
            }

            return identData;
        }



        /// <summary>
        /// Read xml string into IdentXmlType
        /// </summary>
        /// <param name="xmlSource"> Xml string to read the data </param>
        /// <returns> The ident data from the xml string. </returns>
        public IdentXmlType ReadIdentData(string xmlSource)
        {
            // Starts from the secure settings helper and then drops comments and whitespace. The
            // name-based loops in this class then see only elements, attributes and text, and
            // ReadAccess's single Read lands on the child element.
            var setting = SecureXmlReaderSettings.CreateXmlReaderSettings();

            setting.IgnoreComments = true;
            setting.IgnoreWhitespace = true;

            // Validation needs both the XSD file on disk and normal mode. If the file is missing,
            // the XML is read without validation and no error is raised.
            if (this.GetXsdFilePath(out string? xsdFilePath) && !ExectutedInCreateSysLibMode)
            {
                // Passing null as the target namespace makes the schema set take the namespace
                // declared in the XSD file itself.
                setting.Schemas.Add(null, xsdFilePath);
                setting.ValidationType = ValidationType.Schema;
                // Each validation event that reaches this handler is turned into an
                // IdentManagerException, which aborts the whole read.
                setting.ValidationEventHandler += XmlValidationErrorHandler;
            }

            // Stored on the instance because ReadBlockInterfaceInfoData reuses these settings,
            // including schema validation, for its secondary reader over the block interface XML.
            this.XmlReaderSetting = setting;
            var reader = XmlReader.Create(new StringReader(xmlSource), this.XmlReaderSetting);

            if (reader == null)
            {
                throw new IdentManagerException("Could not create XmlReader");
            }

            // The reader starts before the root, so ReadIdentData's initial loop moves it onto the
            // first Ident node.
            var identData = this.ReadIdentData(reader);
            reader.Close();
            return identData;
        }

        /// <summary>
        /// Builds an IInitInfo from the current constant element. The case-insensitive Type
        /// attribute picks the type class. String and char types get only type and format metadata.
        /// All other types decode the BinHex Value attribute into bytes, and
        /// GetInitInfofromByteArray reinterprets those bytes according to the type class.
        /// </summary>
        internal static IInitInfo GetInitInfofromXml(XmlReader reader, IParseConstants parseConstants)
        {
            // The TryParse result is ignored, so a missing or unknown Type leaves dataType at
            // default(TypeClass), and the default branch handles it.
            System.Enum.TryParse(reader["Type"], true, out TypeClass dataType);
            var constantFormat = GeneralIdentManagerXml.ParseFormat(reader["Format"]);
            // The flags stay zero when FormatFlags is absent or empty; otherwise
            // IdentXmlReaderUtils converts the text.
            FormatFlags constantFormatFlags = 0;
            string formatFlags = reader["FormatFlags"];
            if (!string.IsNullOrEmpty(formatFlags))
            {
                constantFormatFlags = IdentXmlReaderUtils.ReadFormatFlags(formatFlags);
            }

            // Used as is only for the string and char cases; the default branch replaces it with
            // the object built from the decoded bytes.
            IInitInfo value = parseConstants.CreateInitInfo();
            switch (dataType)
            {

                // For these four types the Value attribute is not decoded here; the result carries
                // only data type, format and format flags.
                case TypeClass.S7String:
                case TypeClass.S7Wstring:
                case TypeClass.S7Char:
                case TypeClass.S7Wchar:
                    {
                        value.DataType = dataType;
                        value.ConstantFormat = constantFormat;
                        value.ConstantFormatFlags = constantFormatFlags;
                        break;
                    }
                default:
                    {
                        // Inverse op to GetStringFromInitInfo
                        // This is a shortened version because AWL Has less Data Classes and Initinfo creation is in AWL Package
                        reader.MoveToAttribute("Value");
                        // The preceding MoveToAttribute leaves the reader on the Value attribute,
                        // so ReadContentAsBinHex decodes that attribute's hex text. For example,
                        // the text "0A00" yields the bytes 0x0A and 0x00.
                        List<byte> constantValue = new List<byte>();
                        byte[] buffer = new byte[100];
                        int chunk = 100;
                        int read;
                        // Chunks of up to 100 bytes are appended until the decoder returns 0, so a
                        // value of any length is collected completely.
                        while (0 != (read = reader.ReadContentAsBinHex(buffer, 0, chunk)))
                        {
                            for (int i = 0; i < read; i++)
                                constantValue.Add(buffer[i]);
                        }

                        value = GetInitInfofromByteArray(constantValue, dataType, constantFormat, constantFormatFlags, parseConstants);
                        break;
                    }
            }
           
            return value;
        }

        /// <summary>
        /// Reinterprets the decoded bytes by type class with BinaryReader, which reads
        /// little-endian. Any, date-and-time, date-and-ltime and pointer values have fixed layouts;
        /// all other types go through a single 64-bit read.
        /// </summary>
        private static IInitInfo GetInitInfofromByteArray(List<byte> constantValue, TypeClass constantType, Format constantFormat, FormatFlags formatFlags, IParseConstants parseConstants)
        {
            IInitInfo initInfo = parseConstants.CreateInitInfo();

            initInfo.DataType = constantType;
            initInfo.ConstantFormat = constantFormat;
            initInfo.ConstantFormatFlags = formatFlags;

            // If there are fewer bytes than the chosen layout needs, BinaryReader throws
            // EndOfStreamException; extra bytes beyond the layout are ignored.
            MemoryStream ms = new MemoryStream(constantValue.ToArray());
            BinaryReader bin = new BinaryReader(ms);

            switch (initInfo.DataType)
            {
                case TypeClass.S7String:
                case TypeClass.S7Wstring:
                    {
                        byte[] inBytes = new byte[ms.Length];
                        initInfo.StringVal = inBytes;
                        break;
                    }
                case TypeClass.S7Any:
                case TypeClass.S7NilPtr:
                    {
                        // The Any layout is 10 bytes read in this order: syntax id (1), data type
                        // (1), count (2), DB number (2) and pointer (4).
                        S7Any anyVal = default;
                        anyVal.syntax_id = bin.ReadByte();
                        anyVal.datatyp = bin.ReadByte();
                        anyVal.count = bin.ReadUInt16();
                        anyVal.pointer_val.DbNumber = bin.ReadUInt16();
                        anyVal.pointer_val.Ptr = bin.ReadUInt32();
                        initInfo.AnyVal = anyVal;
                        break;
                    }
                case TypeClass.S7DateAndTime:
                    {
                        // The date-and-time layout is eight single bytes in the order year, month,
                        // day, hours, minutes, seconds, msecs and ms_wd.
                        S7DateTime S7DTVal = new S7DateTime();
                        S7DTVal.year = bin.ReadByte();
                        S7DTVal.month = bin.ReadByte();
                        S7DTVal.day = bin.ReadByte();
                        S7DTVal.hours = bin.ReadByte();
                        S7DTVal.minutes = bin.ReadByte();
                        S7DTVal.seconds = bin.ReadByte();
                        S7DTVal.msecs = bin.ReadByte();
                        S7DTVal.ms_wd = bin.ReadByte();
                        initInfo.DateAndTimeVal = S7DTVal;
                        break;
                    }
                case TypeClass.S7DateAndLTime:
                    {
                        // The date-and-ltime layout is 12 bytes: a 2-byte year, six single bytes
                        // from month to seconds, and 4 bytes of nanoseconds.
                        S7DateLTime S7DTVal = new S7DateLTime
                        {
                            year = bin.ReadUInt16(),
                            month = bin.ReadByte(),
                            day = bin.ReadByte(),
                            weekday = bin.ReadByte(),
                            hours = bin.ReadByte(),
                            minutes = bin.ReadByte(),
                            seconds = bin.ReadByte(),
                            nanoseconds = bin.ReadUInt32()
                        };
                        initInfo.DateAndLTimeVal = S7DTVal;
                        break;
                    }
                case TypeClass.S7Pointer:
                    {
                        // The pointer layout is 6 bytes: a 2-byte DB number followed by a 4-byte
                        // pointer value.
                        S7Pointer pointerVal = new S7Pointer
                        {
                            DbNumber = bin.ReadUInt16(),
                            Ptr = bin.ReadUInt32(),
                        };
                        initInfo.PointerVal = pointerVal;
                        break;
                    }
                default: // Same conversion for all atomic types
                    {
                        // If value can't fit into a long, we keep constant value empty to prevent an exception
                        if (constantValue.Count > 8)
                        {
                            // More than 8 bytes give 0 instead of an exception, as the comment
                            // above says.
                            initInfo.Value64 = 0;
                        }
                        else
                        {
                            // The signed read is cast to ulong bit for bit, so a negative value
                            // such as -1 is stored as 0xFFFFFFFFFFFFFFFF.
                            initInfo.Value64 = (ulong)bin.ReadInt64();
                        }

                        break;
                    }
            }
            // Closing the BinaryReader also disposes the MemoryStream it wraps.
            bin.Close();
            return initInfo;
        }

        /// <summary>
        /// The reader must be on the Access start element. The method steps one node into its
        /// single child, dispatches on the child's name, and steps one more node at the end. A
        /// child name not listed in the switch leaves Item null and ItemBL at its default value.
        /// </summary>
        private AccessXmlType ReadAccess(XmlReader reader, System.Version identXmlVersion)
        {
            AccessXmlType accessData = new AccessXmlType();

            // With whitespace ignored, this single Read lands on the child element, whose
            // attributes the helpers read directly.
            reader.Read();

            switch (reader.Name)
            {
                case "BlockInterfaceInfo":
                    accessData.Item = this.ReadBlockInterfaceInfoData(reader);
                    accessData.ItemBL = IdentXmlTypes.BlockInterfaceInfo;
                    break;

                case "Expression":
                    accessData.Item = this.ReadExpressionData(reader);
                    accessData.ItemBL = IdentXmlTypes.Expression;
                    break;

                // A nested Ident child adds no data of its own here; only the kind is recorded,
                // and the reader is not moved into it.
                case "Ident":
                    accessData.Item = new EmptyIdentXmlType();
                    accessData.ItemBL = IdentXmlTypes.Ident;
                    break;

                case "Instruction":
                    // This is the only branch that uses the Ident version. Parsing is delegated to
                    // the lazily created helper shared by this reader instance.
                    accessData.Item = ReadInstructionXmlData.ReadInstructionData(reader, identXmlVersion);
                    accessData.ItemBL = IdentXmlTypes.Instruction;
                    break;

                case "MigrationInstruction":
                    accessData.Item = this.ReadMigrationInstructionData(reader);
                    accessData.ItemBL = IdentXmlTypes.MigrationInstruction;
                    break;

                case "Label":
                    accessData.Item = new LabelXmlType();
                    accessData.ItemBL = IdentXmlTypes.Label;
                    break;

                case "ThisBlock":
                    accessData.Item = new ThisBlockXmlType();
                    accessData.ItemBL = IdentXmlTypes.ThisBlock;
                    break;

                case "DirectType":
                    accessData.Item = this.ReadDirectType(reader);
                    accessData.ItemBL = IdentXmlTypes.DirectType;
                    break;

                case "ReferenceOperand":
                    accessData.Item = this.ReadReferenceOperand(reader);
                    accessData.ItemBL = IdentXmlTypes.ReferenceOperand;
                    break;

                case "FBTBlock":
                    accessData.Item = this.ReadFbtBlockData(reader);
                    accessData.ItemBL = IdentXmlTypes.FBTBlock;
                    break;

                case "NamedValueType":
                    accessData.Item = this.ReadNamedValueTypeData(reader);
                    accessData.ItemBL = IdentXmlTypes.NamedValueType;
                    break;

                case "NamedValue":
                    accessData.Item = this.ReadNamedValueData(reader);
                    accessData.ItemBL = IdentXmlTypes.NamedValue;
                    break;

                case "Address":
                    accessData.Item = this.ReadAddressData(reader);
                    accessData.ItemBL = IdentXmlTypes.Address;
                    break;

                case "Alarm":
                    accessData.Item = this.ReadAlarmData(reader);
                    accessData.ItemBL = IdentXmlTypes.Alarm;
                    break;

                case "Constant":
                    accessData.Item = this.ReadConstantData(reader);
                    accessData.ItemBL = IdentXmlTypes.Constant;
                    break;

                case "GlobalAccess":
                    accessData.Item = this.ReadGlobalAccessData(reader);
                    accessData.ItemBL = IdentXmlTypes.GlobalAccess;
                    break;

                case "StructuredTagAccess":
                    accessData.Item = this.ReadStructuredTagAccessData(reader);
                    accessData.ItemBL = IdentXmlTypes.StructuredTagAccess;
                    break;

                case "DataTypeAccess":
                    accessData.Item = this.ReadDataTypeAccessData(reader);
                    accessData.ItemBL = IdentXmlTypes.DataTypeAccess;
                    break;

                case "IndirectDBAccess":
                    accessData.Item = this.ReadIndirectDbAccessData(reader);
                    accessData.ItemBL = IdentXmlTypes.IndirectDBAccess;
                    break;

                case "InterfaceAccess":
                    accessData.Item = this.ReadInterfaceAccessData(reader);
                    accessData.ItemBL = IdentXmlTypes.InterfaceAccess;
                    break;

                case "WelratorStorage":
                    accessData.Item = this.ReadWelratorStorageData(reader);
                    // The element name and the enum member used here differ, so a lookup by
                    // element name and a lookup by IdentXmlTypes name do not match textually.
                    accessData.ItemBL = IdentXmlTypes.SimaticStorage;
                    break;

                case "MultiInstanceAccess":
                    accessData.Item = this.ReadMultiInstAccessData(reader);
                    accessData.ItemBL = IdentXmlTypes.MultInstAccess;
                    break;

                case "SimpleAccess":
                    accessData.Item = this.ReadSimpleAccessData(reader);
                    accessData.ItemBL = IdentXmlTypes.SimpleAccess;
                    break;

                case "FBBlock":
                    accessData.Item = this.ReadFbBlockData(reader);
                    accessData.ItemBL = IdentXmlTypes.FBBlock;
                    break;

                case "FCBlock":
                    accessData.Item = this.ReadFcBlockData(reader);
                    accessData.ItemBL = IdentXmlTypes.FCBlock;
                    break;

                case "OBBlock":
                    accessData.Item = this.ReadObBlockData(reader);
                    accessData.ItemBL = IdentXmlTypes.OBBlock;
                    break;

                case "AufDBBlock":
                    accessData.Item = this.ReadAufDbBlockData(reader);
                    accessData.ItemBL = IdentXmlTypes.AufDBBlock;
                    break;

                case "DepDBBlock":
                    accessData.Item = this.ReadDepDbBlockData(reader);
                    accessData.ItemBL = IdentXmlTypes.DepDBBlock;
                    break;

                case "DataTypeBlock":
                    accessData.Item = this.ReadDataTypeBlockData(reader);
                    accessData.ItemBL = IdentXmlTypes.DataTypeBlock;
                    break;

                case "CBBlock":
                    accessData.Item = this.ReadCbBlockData(reader);
                    accessData.ItemBL = IdentXmlTypes.CBBlock;
                    break;

                case "MTHBlock":
                    accessData.Item = this.ReadMthBlockData(reader);
                    accessData.ItemBL = IdentXmlTypes.MTHBlock;
                    break;
            }

            // Steps past the node the helper stopped on. ReadIdentData returns right after this
            // without testing for the Ident end tag.
            reader.Read();
            return accessData;
        }

        /// <summary>
        /// All three offsets use uint.Parse, so each attribute must be present and numeric or an
        /// exception is thrown. The type and offsets are read while the reader is still on the
        /// element; the storage reader then moves the reader forward.
        /// </summary>
        private MultiInstAccessXmlType ReadMultiInstAccessData(XmlReader reader)
        {
            MultiInstAccessXmlType multiInstAccessData = new MultiInstAccessXmlType();
            multiInstAccessData.ClassicAbsOffset = uint.Parse(reader["ClassicAbsOffset"]);
            multiInstAccessData.RetainAbsOffset = uint.Parse(reader["RetainAbsOffset"]);
            multiInstAccessData.VolatileAbsOffset = uint.Parse(reader["VolatileAbsOffset"]);
            multiInstAccessData.ImType = this.CreateImTypeFromXml(reader);

            this.ReadWelratorStorageData(reader, multiInstAccessData);

            return multiInstAccessData;
        }

        /// <summary>
        /// Sets the UDTName attribute first, then reuses the simple-access reader to fill range,
        /// modifier, type and storage on the same object.
        /// </summary>
        private StructuredTagAccessXmlType ReadStructuredTagAccessData(XmlReader reader)
        {
            StructuredTagAccessXmlType structuredTagAccessData = new StructuredTagAccessXmlType();
            structuredTagAccessData.UDTName = reader["UDTName"];

            this.ReadSimpleAccessData(reader, structuredTagAccessData);
            return structuredTagAccessData;
        }

        private SimpleAccessXmlType ReadSimpleAccessData(XmlReader reader)
        {
            SimpleAccessXmlType simpleAccessData = new SimpleAccessXmlType();
            return this.ReadSimpleAccessData(reader, simpleAccessData);
        }

        /// <summary>
        /// Fills a caller-supplied object so that structured tag access shares this parsing. Range
        /// is required and parsed case-sensitively; a missing or unknown range throws.
        /// </summary>
        private SimpleAccessXmlType ReadSimpleAccessData(XmlReader reader, SimpleAccessXmlType simpleAccessData)
        {
            simpleAccessData.Range = (OperandRange)System.Enum.Parse(typeof(OperandRange), reader["Range"]);

            string simpleAccessModifier = reader["SimpleAccessModifier"];
            // A missing value or "BitAccess" in any case gives BitAccess without calling the
            // helper; any other text is converted by IdentXmlReaderUtils.
            simpleAccessData.SimpleAccessModifier = string.IsNullOrEmpty(simpleAccessModifier) || simpleAccessModifier.Equals(nameof(SimpleAccessModifier.BitAccess), StringComparison.InvariantCultureIgnoreCase)
                                                        ? SimpleAccessModifier.BitAccess
                                                        : IdentXmlReaderUtils.SimpleAccessModifierFromXmlValue(simpleAccessModifier);
            
            simpleAccessData.ImType = this.CreateImTypeFromXml(reader);

            this.ReadWelratorStorageData(reader, simpleAccessData);

            return simpleAccessData;
        }

        /// <summary>
        /// Reads only the type and the storage fields. The data type access and interface access
        /// readers below follow the same two steps.
        /// </summary>
        private IndirectDbAccessXmlType ReadIndirectDbAccessData(XmlReader reader)
        {
            IndirectDbAccessXmlType indirectDbAccessData = new IndirectDbAccessXmlType();
            indirectDbAccessData.ImType = this.CreateImTypeFromXml(reader);

            this.ReadWelratorStorageData(reader, indirectDbAccessData);

            return indirectDbAccessData;
        }

        private DataTypeAccessXmlType ReadDataTypeAccessData(XmlReader reader)
        {
            DataTypeAccessXmlType dataTypeAccessData = new DataTypeAccessXmlType();
            dataTypeAccessData.ImType = this.CreateImTypeFromXml(reader);

            this.ReadWelratorStorageData(reader, dataTypeAccessData);

            return dataTypeAccessData;
        }

        private InterfaceAccessXmlType ReadInterfaceAccessData(XmlReader reader)
        {
            InterfaceAccessXmlType interfaceAccessData = new InterfaceAccessXmlType();
            interfaceAccessData.ImType = this.CreateImTypeFromXml(reader);

            this.ReadWelratorStorageData(reader, interfaceAccessData);

            return interfaceAccessData;
        }

        /// <summary>
        /// DbNumber and AccessedArea are optional and keep their defaults when absent. AccessedArea
        /// is parsed case-insensitively, unlike most other enum attributes in this reader.
        /// </summary>
        private GlobalAccessXmlType ReadGlobalAccessData(XmlReader reader)
        {
            GlobalAccessXmlType globalAccessData = new GlobalAccessXmlType();

            if (!string.IsNullOrEmpty(reader["DbNumber"]))
            {
                globalAccessData.DbNumber = ushort.Parse(reader["DbNumber"]);
            }
    
            if (!string.IsNullOrEmpty(reader["AccessedArea"]))
            {
                globalAccessData.AccessedArea = (ParameterArea)System.Enum.Parse(typeof(ParameterArea), reader["AccessedArea"], true);
            }

            globalAccessData.ImType = this.CreateImTypeFromXml(reader);

            this.ReadWelratorStorageData(reader, globalAccessData);

            return globalAccessData;
        }

        private SimaticStorageXmlType ReadWelratorStorageData(XmlReader reader)
        {
            SimaticStorageXmlType welratorStorageData = new SimaticStorageXmlType();
            return this.ReadWelratorStorageData(reader, welratorStorageData);
        }

        /// <summary>
        /// Reads the optional AbsOffset and AccessModifier attributes before ReadAccessObjects
        /// moves the reader. Attributes are reachable only while the reader sits on the owning
        /// element, so every caller also reads its own attributes before calling this.
        /// </summary>
        private SimaticStorageXmlType ReadWelratorStorageData(XmlReader reader, SimaticStorageXmlType welratorStorageData)
        {
            if (!string.IsNullOrEmpty(reader["AbsOffset"]))
            {
                welratorStorageData.AbsOffset = uint.Parse(reader["AbsOffset"]);
            }      

            if (!string.IsNullOrEmpty(reader["AccessModifier"]))
            {
                welratorStorageData.AccessModifier = (AccessModifier)System.Enum.Parse(typeof(AccessModifier), reader["AccessModifier"]);
            }
            
            welratorStorageData.AccessObjects = ReadAccessObjects(reader);
            
            return welratorStorageData;
        }

        /// <summary>
        /// Read the access objects below the WelratorStorage or GlobalAccess-tag
        /// </summary>
        internal List<AccessObjectXmlType> ReadAccessObjects(XmlReader reader)
        {
            List<AccessObjectXmlType> accessObjects = new List<AccessObjectXmlType>();

            while (true)
            {
                reader.Read();

                if (reader.Name == "AccessObject" && reader.NodeType != XmlNodeType.EndElement)
                {
                    // ReadAccessObject leaves the reader on the AccessObject end tag or on the
                    // empty element, so the next Read here moves to the following sibling.
                    accessObjects.Add(this.ReadAccessObject(reader));
                }

                // The last line is existing after the last access object
                if (reader.Name == "TypeData" && reader.NodeType != XmlNodeType.EndElement)
                {
                    // Stops with the reader on the TypeData start element; ReadAccess's final Read
                    // then moves past it.
                    break;
                }

                // Or a new Access-tag or one of the other end tags are found
                if (reader.Name == "WelratorStorage" || reader.Name == "GlobalAccess" || reader.Name == "StructuredTagAccess" ||
                    reader.Name == "InterfaceAccess" || reader.Name == "DataTypeAccess" || reader.Name == "MultiInstanceAccess" ||
                    reader.Name == "Access")
                {
                    // Only end tags end the scan. A start tag of one of these elements, for
                    // example a nested storage element, is skipped so its access objects are still
                    // collected.
                    if (reader.NodeType == XmlNodeType.EndElement)
                        break;

                    continue;
                }
            }

            return accessObjects;
        }

        /// <summary>
        /// Read single access object
        /// </summary>
        protected AccessObjectXmlType ReadAccessObject(XmlReader reader)
        {
            AccessObjectXmlType accessObject = new AccessObjectXmlType();
            // DecodeName reverses XmlConvert.EncodeName escapes; for example "_x0020_" becomes a
            // space.
            accessObject.Name = XmlConvert.DecodeName(reader["Name"]);
            // Defaults to None; an empty or unparsable DerefFlags attribute keeps None, and
            // parsing ignores case.
            accessObject.DerefFlagsValue = DerefFlags.None;

            if (System.Enum.TryParse(reader["DerefFlags"], true, out DerefFlags derefFlagsValue))
            {
                accessObject.DerefFlagsValue = derefFlagsValue;
            }

            accessObject.ImType = this.CreateImTypeFromXml(reader);
            accessObject.ImArrayType = this.CreateImArrayTypeFromXml(reader);

            List<IdentXmlType> accessObjectIndices = new List<IdentXmlType>();

            // An empty AccessObject element ends the loop before any Read, so IndexIdents stays an
            // empty list.
            while (!(reader.Name == "AccessObject" && (reader.NodeType == XmlNodeType.EndElement || reader.IsEmptyElement)))
            {
                reader.Read();

                // Reached by every node that is not an Ident start, including Ident end tags left
                // behind by a nested ReadIdentData.
                if (reader.Name != "Ident" || reader.NodeType == XmlNodeType.EndElement)
                {
                    if (reader.Name != "Index")
                    {
                        continue;
                    }
                    else
                    {
                        // Index end tags are skipped; only Index start tags lead to a value read.
                        if (reader.NodeType == XmlNodeType.EndElement)
                        {
                            continue;
                        }

                        // Steps from the Index start tag onto its text node so that
                        // ReadContentAsInt reads the number.
                        reader.Read();
                    }
                 
                    // For example, <Index>3</Index> yields DintVal 3 and ValueString "3";
                    // non-integer text makes ReadContentAsInt throw.
                    int value = reader.ReadContentAsInt();

                    IInitInfo initInfo = this.m_ParseConstants.CreateInitInfo();
                    // The type is fixed to DInt and the format to ValueFollowsDataType, whatever
                    // attributes the Index element has.
                    initInfo.DataType = TypeClass.S7Dint;
                    initInfo.DintVal = value;
                    initInfo.ConstantFormat = Format.ValueFollowsDataType;

                    ConstantXmlType constant = new ConstantXmlType();
                    constant.Format = initInfo.ConstantFormat;
                    constant.FormatFlags = initInfo.ConstantFormatFlags;
                    constant.ImType = this.CreateImTypeFromXml(reader);
                    constant.Value = initInfo;
                    constant.ValueString = value.ToString();

                    AccessXmlType symconstAccess = new AccessXmlType();
                    symconstAccess.Item = constant;
                    symconstAccess.ItemBL = IdentXmlTypes.Constant;

                    IdentXmlType identData = new IdentXmlType();
                    // The synthetic ident gets constant scope and CFTagsFormat set; Name, RefId
                    // and Version keep their defaults.
                    identData.Scope = OperandScope.Constant;
                    identData.CFTagsFormat = true;
                    identData.Access = symconstAccess;

                    accessObjectIndices.Add(identData);

                    continue;
                }

                // A nested Ident start element is read recursively. Because ReadIdentData returns
                // right after Access, this loop keeps scanning until it reaches the AccessObject
                // end tag.
                IdentXmlType indexIdent = this.ReadIdentData(reader);
                accessObjectIndices.Add(indexIdent);
            }

            accessObject.IndexIdents = accessObjectIndices;

            return accessObject;
        }

        /// <summary>
        /// Reads the type, the code block fields (the type operand fields plus ParameterModifiedTS)
        /// and InterfaceModifiedTS. All timestamps must be present as valid xs:dateTime values or
        /// XmlConvert throws.
        /// </summary>
        protected FBBlockXmlType ReadFbBlockData(XmlReader reader)
        {
            FBBlockXmlType fbBlockData = new FBBlockXmlType();
            fbBlockData.ImType = this.CreateImTypeFromXml(reader);
            this.ReadCodeBlockOperandData(reader, fbBlockData);
            // Utc mode converts a value that carries an offset to UTC before storing it.
            fbBlockData.InterfaceModifiedTS = XmlConvert.ToDateTime(reader["InterfaceModifiedTS"], XmlDateTimeSerializationMode.Utc);

            return fbBlockData;
        }

        /// <summary>
        /// Reads only the type and the common type operand fields; no interface or parameter
        /// timestamps are read.
        /// </summary>
        protected FBTBlockXmlType ReadFbtBlockData(XmlReader reader)
        {
            FBTBlockXmlType fbtBlockData = new FBTBlockXmlType();
            fbtBlockData.ImType = this.CreateImTypeFromXml(reader);
            this.ReadTypeOperandData(reader, fbtBlockData);
            return fbtBlockData;
        }

        protected FCBlockXmlType ReadFcBlockData(XmlReader reader)
        {
            FCBlockXmlType fcBlockData = new FCBlockXmlType();
            fcBlockData.ImType = this.CreateImTypeFromXml(reader);
            this.ReadCodeBlockOperandData(reader, fcBlockData);
            return fcBlockData;
        }

        protected CBBlockXmlType ReadCbBlockData(XmlReader reader)
        {
            CBBlockXmlType cbBlockData = new CBBlockXmlType();
            cbBlockData.ImType = this.CreateImTypeFromXml(reader);
            this.ReadCodeBlockOperandData(reader, cbBlockData);
            cbBlockData.InterfaceModifiedTS = XmlConvert.ToDateTime(reader["InterfaceModifiedTS"], XmlDateTimeSerializationMode.Utc);
            return cbBlockData;
        }

        protected MTHBlockXmlType ReadMthBlockData(XmlReader reader)
        {
            MTHBlockXmlType mthBlockData = new MTHBlockXmlType();
            mthBlockData.ImType = this.CreateImTypeFromXml(reader);
            this.ReadCodeBlockOperandData(reader, mthBlockData);
            return mthBlockData;
        }

        protected OBBlockXmlType ReadObBlockData(XmlReader reader)
        {
            OBBlockXmlType obBlockData = new OBBlockXmlType();
            obBlockData.ImType = this.CreateImTypeFromXml(reader);
            this.ReadCodeBlockOperandData(reader, obBlockData);
            return obBlockData;
        }

        /// <summary>
        /// Shared by the FB, FC, CB, MTH and OB readers: the common type operand fields plus a
        /// required ParameterModifiedTS.
        /// </summary>
        protected void ReadCodeBlockOperandData(XmlReader reader, CodeBlockOperandXmlType codeBlockOperandXmlType)
        {
            this.ReadTypeOperandData(reader, codeBlockOperandXmlType);
            codeBlockOperandXmlType.ParameterModifiedTS = XmlConvert.ToDateTime(reader["ParameterModifiedTS"], XmlDateTimeSerializationMode.Utc);
        }

        protected AufDBBlockXmlType ReadAufDbBlockData(XmlReader reader)
        {
            AufDBBlockXmlType aufDbBlockData = new AufDBBlockXmlType();
            aufDbBlockData.ImType = this.CreateImTypeFromXml(reader);

            this.ReadDBBlockData(reader, aufDbBlockData);

            return aufDbBlockData;
        }

        protected DepDBBlockXmlType ReadDepDbBlockData(XmlReader reader)
        {
            DepDBBlockXmlType depDbBlockData = new DepDBBlockXmlType();
            depDbBlockData.ImType = this.CreateImTypeFromXml(reader);

            this.ReadDBBlockData(reader, depDbBlockData);

            return depDbBlockData;
        }

        /// <summary>
        /// Shared by the AufDB and DepDB readers: the common type operand fields plus a required
        /// InterfaceModifiedTS.
        /// </summary>
        protected void ReadDBBlockData(XmlReader reader, DBBlockXmlType dbBlockXmlType)
        {
            this.ReadTypeOperandData(reader, dbBlockXmlType);
            dbBlockXmlType.InterfaceModifiedTS = XmlConvert.ToDateTime(reader["InterfaceModifiedTS"], XmlDateTimeSerializationMode.Utc);
        }

        /// <summary>
        /// None of these reads moves the reader, so the order of attribute reads does not change
        /// the result. TypeObjectId becomes Guid.Empty when the attribute is missing or empty.
        /// </summary>
        protected DataTypeBlockXmlType ReadDataTypeBlockData(XmlReader reader)
        {
            DataTypeBlockXmlType dataTypeBlockData = new DataTypeBlockXmlType();
            this.ReadTypeOperandData(reader, dataTypeBlockData);
            dataTypeBlockData.InterfaceModifiedTS = XmlConvert.ToDateTime(reader["InterfaceModifiedTS"], XmlDateTimeSerializationMode.Utc);
            string temp = reader["TypeObjectId"];
            if (!string.IsNullOrEmpty(temp))
            {
                dataTypeBlockData.TypeObjectId = new Guid(temp);
            }
            else
            {
                dataTypeBlockData.TypeObjectId = Guid.Empty;
            }

            dataTypeBlockData.ImType = this.CreateImTypeFromXml(reader);

            return dataTypeBlockData;
        }

        /// <summary>
        /// BlockNumber and StructureModifiedTS are required. BlockType, TrackingGuid and
        /// HasNamespace are optional and keep their defaults. TypeObjectId and VersionId fall back
        /// to Guid.Empty when missing.
        /// </summary>
        protected void ReadTypeOperandData(XmlReader reader, TypeOperandXmlType typeOperandXmlType)
        {
            typeOperandXmlType.BlockNumber = int.Parse(reader["BlockNumber"]);

            if (!string.IsNullOrEmpty(reader["BlockType"]))
            {
                // Parsed case-sensitively; text that is present but unknown throws.
                typeOperandXmlType.BlockType = (BlockClass)System.Enum.Parse(typeof(BlockClass), reader["BlockType"]);
            }

            // optional: TrackingGuid
            if (!string.IsNullOrEmpty(reader["TrackingGuid"]))
            {
                // The Guid constructor accepts the standard textual formats and throws
                // FormatException on malformed text.
                typeOperandXmlType.TrackingGuid = new Guid(reader["TrackingGuid"]);
            }

            if (!string.IsNullOrEmpty(reader["TypeObjectId"]))
            {
                typeOperandXmlType.TypeObjectId = new Guid(reader["TypeObjectId"]);
            }
            else
            {
                typeOperandXmlType.TypeObjectId = Guid.Empty;
            }

            if (!string.IsNullOrEmpty(reader["VersionId"]))
            {
                typeOperandXmlType.VersionId = new Guid(reader["VersionId"]);
            }
            else
            {
                typeOperandXmlType.VersionId = Guid.Empty;
            }

            if (!string.IsNullOrEmpty(reader["HasNamespace"]))
            {
                // bool.Parse accepts "true" or "false" in any case and throws on any other text.
                typeOperandXmlType.HasNamespace = bool.Parse(reader["HasNamespace"]);
            }

            typeOperandXmlType.StructureModifiedTS = XmlConvert.ToDateTime(reader["StructureModifiedTS"], XmlDateTimeSerializationMode.Utc);
        }

        /// <summary>
        /// The value comes from GetInitInfofromXml, and its format and flags are copied into the
        /// constant so the two agree. ValueString keeps the original text form of the value.
        /// </summary>
        protected ConstantXmlType ReadConstantData(XmlReader reader)
        {
            ConstantXmlType constantData = new ConstantXmlType();
            constantData.Value = GetInitInfofromXml(reader, this.m_ParseConstants);
            constantData.Format = constantData.Value.ConstantFormat;
            constantData.FormatFlags = constantData.Value.ConstantFormatFlags;
            constantData.ValueString = reader["ValueString"];
            constantData.ImType = this.CreateImTypeFromXml(reader);
            return constantData;
        }

        /// <summary>
        /// The attribute is read first because ReadToFollowing moves the reader to the next Ident
        /// element later in the document, which is then parsed recursively.
        /// </summary>
        protected AlarmXmlType ReadAlarmData(XmlReader reader)
        {
            AlarmXmlType alarmData = new AlarmXmlType();
            alarmData.BlockParameterInfoName = reader["BlockParameterInfoName"];

            reader.ReadToFollowing("Ident");
            alarmData.Ident = this.ReadIdentData(reader);

            return alarmData;
        }

        protected AddressXmlType ReadAddressData(XmlReader reader)
        {
            AddressXmlType addressXmlType = new AddressXmlType();
            // Moves onto the first node inside the Address element.
            reader.Read();

            // If that node is not an Ident, the address has no ident, and two further Reads step
            // past that node and the one after it.
            if (!reader.Name.Equals("Ident", StringComparison.InvariantCultureIgnoreCase))
            {
                addressXmlType.Ident = null;
                reader.Read();
                reader.Read();
            }
            else
            {
                addressXmlType.Ident = this.ReadIdentData(reader);
            }

            return addressXmlType;
        }

        private DirectTypeXmlType ReadDirectType(XmlReader reader)
        {
            DirectTypeXmlType directTypeDefinition = new DirectTypeXmlType();
            // TypeRId is the only data kept; uint.Parse throws if it is missing or not numeric.
            directTypeDefinition.TypeRId = uint.Parse(reader["TypeRId"]);

            return directTypeDefinition;
        }

        private ReferenceOperandXmlType ReadReferenceOperand(XmlReader reader)
        {
            ReferenceOperandXmlType referenceOperand = new ReferenceOperandXmlType();
            // The type is read from the ReferenceOperand element's own attributes before the
            // reader moves into its content.
            referenceOperand.SplType = CreateImTypeFromXml(reader);
            reader.Read();

            if (reader.IsStartElement() && reader.Name == "ReferencedIdent")
            {
                // ReadIdentData first skips forward to the next node named Ident, so the Ident
                // inside ReferencedIdent is the one parsed.
                referenceOperand.ReferencedIdent = this.ReadIdentData(reader);
            }

            // Skips any remaining end tags so the reader stops on the next start or content node.
            this.ReadToNextElement(reader);

            return referenceOperand;
        }

        /// <summary>
        /// A missing or empty TDF falls back to the format name "OST"; TD is passed on as read,
        /// including null.
        /// </summary>
        private IImType CreateImTypeFromXml(XmlReader reader)
        {
            string tdf = reader["TDF"];

            if (string.IsNullOrEmpty(tdf))
            {
                tdf = "OST";
            }

            ImTypeSerializerData data = new ImTypeSerializerData(tdf, reader["TD"]);

            return this.m_ImTypeStringSerializer.Deserialize(data);
        }

        private IImType CreateImArrayTypeFromXml(XmlReader reader)
        {
            if (string.IsNullOrEmpty(reader["ATD"]))
            {
                // Without an ATD attribute the element has no array type, and an undefined type is
                // returned from the static ImTypeFactory rather than from the injected factory.
                return ImTypeFactory.CreateUndefType();
            }

            string tdf = reader["ATDF"];

            if (string.IsNullOrEmpty(tdf))
            {
                tdf = "OST";
            }

            ImTypeSerializerData data = new ImTypeSerializerData(tdf, reader["ATD"]);
            return this.m_ImTypeStringSerializer.Deserialize(data);
        }

        /// <summary>
        /// Reads past further non-end nodes with the starting name and any end tags, and stops at
        /// the first non-end node with a different name. For example, from &lt;A/&gt; followed by
        /// &lt;/B&gt;&lt;C&gt;, it stops on C.
        /// </summary>
        protected void ReadToNextElement(XmlReader xr)
        {
            string name = xr.Name;

            while ((xr.NodeType != XmlNodeType.EndElement && xr.Name == name) || xr.NodeType == XmlNodeType.EndElement)
            {
                xr.Read();
            }
        }

        /// <summary>
        /// VersionId and BlockNumber are required. BlockType defaults to ocb when the attribute is
        /// missing or unparsable (parsing ignores case), and OriginPartName comes from the
        /// MigrationOrigPartName attribute.
        /// </summary>
        private MigrationInstructionXmlType ReadMigrationInstructionData(XmlReader reader)
        {
            MigrationInstructionXmlType migrationInstructionXmlType = new MigrationInstructionXmlType()
            {
                VersionId = new Guid(reader["VersionId"]),
                BlockNumber = int.Parse(reader["BlockNumber"]),
                BlockType = BlockClass.ocb,
                OriginPartName = reader["MigrationOrigPartName"]
            };

            if (System.Enum.TryParse(reader["BlockType"], true, out BlockClass OriginBlockClass))
            {
                migrationInstructionXmlType.BlockType = OriginBlockClass;
            }

            return migrationInstructionXmlType;
        }

        private ExpressionXmlType ReadExpressionData(XmlReader reader)
        {
            ExpressionXmlType expressionXmlType = new ExpressionXmlType()
            {
                BRIVOBEX_UId = int.Parse(reader["BRIVOBEX_UId"]),
            };

            // ConstantValue is optional; missing or non-integer text leaves the default value.
            if (int.TryParse(reader["ConstantValue"], out int constVal))
            {
                expressionXmlType.ConstantValue = constVal;
            }

            expressionXmlType.ImType = this.CreateImTypeFromXml(reader);

            return expressionXmlType;
        }

        /// <summary>
        /// Both timestamps are required, while BlockType and CreationId are optional. The whole
        /// element is captured as a string and parsed twice: by a new reader instance through the
        /// string ReadIdentData to build the ident, and by a local reader to collect the Parameter
        /// elements.
        /// </summary>
        protected BlockInterfaceInfoXmlType ReadBlockInterfaceInfoData(XmlReader reader)
        {
            BlockInterfaceInfoXmlType blockInterfaceInfoXmlType = new BlockInterfaceInfoXmlType()
            {
                ParameterModifiedTS = XmlConvert.ToDateTime(reader["ParameterModifiedTS"], XmlDateTimeSerializationMode.Utc),
                StructureModifiedTS = XmlConvert.ToDateTime(reader["StructureModifiedTS"], XmlDateTimeSerializationMode.Utc),
                BlockType = default,
                CreationId = 0
            };

            if (System.Enum.TryParse(reader["BlockType"], true, out BlockClass blockClass))
            {
                blockInterfaceInfoXmlType.BlockType = blockClass;
            }

            if (!string.IsNullOrEmpty(reader["CreationId"]))
            {
                blockInterfaceInfoXmlType.CreationId = long.Parse(reader["CreationId"]);
            }

            // ReadOuterXml returns the element with all its content and moves the reader past it,
            // so ReadAccess's following Read acts on the node after this element.
            string identPart = reader.ReadOuterXml();
            // Uses the settings stored by the string ReadIdentData, so schema validation applies
            // here as well; if the property is null, XmlReader.Create uses its default settings.
            XmlReader xmlReaderIdent = XmlReader.Create(new StringReader(identPart), this.XmlReaderSetting);

            // A fresh instance gets its own lazy instruction helper and its own settings property,
            // so the nested parse does not change this reader's state.
            IdentXmlReaderV15_0_0_1 identReader = new IdentXmlReaderV15_0_0_1(this.m_ParseConstants, this.ExectutedInCreateSysLibMode, m_TypeFactory);
            blockInterfaceInfoXmlType.Ident = identReader.ReadIdentData(identPart);

            List<ParameterXmlType> parameterXmlTypes = new List<ParameterXmlType>();

            while (xmlReaderIdent.Read())
            {
                // Every Parameter start element at any depth of the captured XML is collected,
                // including those inside nested idents.
                if (xmlReaderIdent.Name != "Parameter" || xmlReaderIdent.NodeType == XmlNodeType.EndElement)
                {
                    continue;
                }

                ParameterXmlType parameterXmlType = this.ReadParameter(xmlReaderIdent);
                parameterXmlTypes.Add(parameterXmlType);
            }

            blockInterfaceInfoXmlType.Parameter = parameterXmlTypes;

            return blockInterfaceInfoXmlType;
        }

        /// <summary>
        /// Name is decoded and Section is required. Area defaults to StackInOut and InterfaceFlags
        /// to Content when absent; the type comes from TDF/TD.
        /// </summary>
        private ParameterXmlType ReadParameter(XmlReader reader)
        {
            ParameterXmlType parameterXmlType = new ParameterXmlType();
            parameterXmlType.Name = XmlConvert.DecodeName(reader["Name"]);
            parameterXmlType.Section = (Section)System.Enum.Parse(typeof(Section), reader["Section"]);
            parameterXmlType.Area = !string.IsNullOrEmpty(reader["Area"])
                                        ? (ParameterArea)System.Enum.Parse(typeof(ParameterArea), reader["Area"])
                                        : ParameterArea.StackInOut;
            string interfaceFlags = reader["InterfaceFlags"];
            parameterXmlType.InterfaceFlags = !string.IsNullOrEmpty(interfaceFlags)
                                                  ? (InterfaceFlags)System.Enum.Parse(typeof(InterfaceFlags), interfaceFlags)
                                                  : Siemens.Welrator.Lang.BlockInterface.DOLExternal.InterfaceFlags.Content;
            parameterXmlType.ImType = this.CreateImTypeFromXml(reader);
            return parameterXmlType;
        }

        /// <summary>
        /// Name and Scope are required; Scope is parsed case-sensitively. RefId becomes 0 when
        /// missing or invalid, IdentState defaults to Normal, and Failsafe is false when absent.
        /// </summary>
        protected void ReadIdentAttributes(IdentXmlType identData, XmlReader reader)
        {
            identData.Name = XmlConvert.DecodeName(reader["Name"]);
            identData.Scope = (OperandScope)System.Enum.Parse(typeof(OperandScope), reader["Scope"]);

            int.TryParse(reader["RefId"], out int refId);
            identData.RefId = refId;

            // A missing Version becomes 0.0.0. The Version constructor needs two to four numeric
            // components and throws otherwise.
            identData.Version = new Version(reader["Version"] ?? "0.0.0");

            string identState = reader["IdentState"];
            identData.IdentState = string.IsNullOrEmpty(identState)
                ? IdentStates.Normal
                : (IdentStates)System.Enum.Parse(typeof(IdentStates), identState);

            string failsafe = reader["FailSafe"];
            // bool.Parse accepts "True" or "false" in any case and throws on any other text.
            identData.Failsafe = (!string.IsNullOrEmpty(failsafe)) && bool.Parse(failsafe);
        }

        private NamedValueTypeXmlType ReadNamedValueTypeData(XmlReader reader)
        {
            NamedValueTypeXmlType namedValueTypeXmlType = new NamedValueTypeXmlType();
            // The only check in this reader that raises IdentManagerException for an unparsable
            // type; other readers let the framework parse exceptions propagate.
            if (!System.Enum.TryParse(reader["Type"], true, out TypeClass typeClass))
            {
                throw new IdentManagerException("Parsing NamedValueType failed");
            }
            namedValueTypeXmlType.Type = typeClass;
            namedValueTypeXmlType.TypeRId = uint.Parse(reader["TypeRId"]);
            namedValueTypeXmlType.AccessQualifier = UnitElementAccess.None;
            string accessQualifier = reader["AccessQualifier"];
            if (!string.IsNullOrEmpty(accessQualifier))
            {
                namedValueTypeXmlType.AccessQualifier =
                    (UnitElementAccess)System.Enum.Parse(typeof(UnitElementAccess), accessQualifier);
            }

            // ReadSubtree gives a reader limited to this element, so the DefaultValue search
            // cannot run into sibling elements.
            namedValueTypeXmlType = this.ReadDefaultValueAndAppendToXmlType(reader.ReadSubtree(), namedValueTypeXmlType);
            return namedValueTypeXmlType;
        }
        private NamedValueXmlType ReadNamedValueData(XmlReader reader)
        {
            // Read default value of named value
            // Read content has to be isolated in subclass to distinguish between Named Value or named value type constant values
            ConstantXmlType defaultValue = this.ReadConstantData(reader);

            // int.Parse makes NamedValueTypeRefId required; a missing or non-numeric value throws.
            var namedValueTypeRefId = int.Parse(reader["NamedValueTypeRefId"]);

            var namedValue = new NamedValueXmlType(reader["NamedValueTypeName"], namedValueTypeRefId, defaultValue);

            return namedValue;
        }

        private NamedValueTypeXmlType ReadDefaultValueAndAppendToXmlType(XmlReader reader, NamedValueTypeXmlType namedValueTypeXmlType)
        {
            // we need to know if the element 'DefaultValue' is existing otherwise return named value type without default value
            if (!reader.ReadToDescendant("DefaultValue"))
            {
                return namedValueTypeXmlType;
            }

            /* As read subtree returns only a XmlReader with the current root element we are missing the attribute 'SourceDefaultValue' */
            namedValueTypeXmlType.SourceDefaultValue = reader["SourceDefaultValue"];

            this.GetFormatAndFormatFlagsFromXml(reader);

            // Reads Type, Format, FormatFlags and the BinHex Value from the DefaultValue element
            // the subtree reader is on.
            IInitInfo initInfo = GetInitInfofromXml(reader, this.m_ParseConstants);
            namedValueTypeXmlType.DefaultValue = initInfo;

            return namedValueTypeXmlType;
        }

        /// <summary>
        /// Parses Format with the shared helper and the optional FormatFlags, which stay zero when
        /// absent, in the same way as the first steps of GetInitInfofromXml.
        /// </summary>
        private (Format constantFormat, FormatFlags constantFormatFlags) GetFormatAndFormatFlagsFromXml(XmlReader reader)
        {
            Format constantFormat = GeneralIdentManagerXml.ParseFormat(reader["Format"]);

            FormatFlags constantFormatFlags = 0;
            string formatFlagsString = reader["FormatFlags"];
            if (!string.IsNullOrEmpty(formatFlagsString))
            {
                constantFormatFlags = IdentXmlReaderUtils.ReadFormatFlags(formatFlagsString);
            }

            return (constantFormat, constantFormatFlags);
        }

        #endregion

        private bool GetXsdFilePath(out string? xsdFilePath)
        {
            // The combined path is assigned even when no file exists, and the return value reports
            // whether it does.
            xsdFilePath = Path.Combine(this.m_PERootDir, s_RelativeXsdPathV15);

            if (File.Exists(xsdFilePath))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Attached in the string-based ReadIdentData; the schema exception is kept as the inner
        /// exception of the thrown IdentManagerException.
        /// </summary>
        public void XmlValidationErrorHandler(object sender, ValidationEventArgs e)
        {
            throw new IdentManagerException("Ident XML validation failed", e.Exception);
        }
    }
}
