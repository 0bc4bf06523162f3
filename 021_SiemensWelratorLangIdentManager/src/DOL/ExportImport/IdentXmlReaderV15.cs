/*
 * Parses ident XML into an IdentXmlType tree, starting either from a string or from an XmlReader
 * that is already positioned. The string overload builds a reader, with XSD validation when the
 * schema file exists outside CreateSysLib mode. The reader overload reads the Ident attributes,
 * any CrossRefInfo and then one Access element, which ReadAccess hands by element name to a
 * dedicated Read*Data method. Most of those methods read the current element's attributes first,
 * then shared helpers such as ReadSimaticStorageData or ReadTypeOperandData, and end with
 * GetImType, which deserializes a TypeData element through the shared ImTypeStringSerializer.
 * Nested idents (index, alarm, address, referenced ident, block interface info) recurse into
 * ReadIdentData, so each helper depends on where the previous one left the reader.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.NamedValueTypes.TIA.DOLExternal;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.IdentManager;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Xml;

namespace Siemens.Welrator.Lang.IdentManager.DOL.ExportImport
    {
    /// <summary>
    /// Class for reading an xml file with Ident Data.
    /// </summary>
    internal class IdentXmlReaderV15 : IIdentXmlReader
    {
        #region Constants
        /// <summary>
        /// Combined with the platform root directory in GetXsdFilePath; when the resulting file
        /// does not exist, the string overload reads without schema validation.
        /// </summary>
        private const string s_RelativeXsdPathV15 = @"Schema\IdentManager\V15\IdentImportExport.xsd";
        /// <summary>
        /// Backing field for the ReadInstructionXmlData property, which creates the helper on first
        /// use; read it through that property, since this field stays null until then.
        /// </summary>
        private ReadInstructionXmlData m_ReadInstructionXmlData;
        #endregion
        #region Attributes
        #region PE
        /// <summary>
        /// The PlatformEnvironmentRoot directory
        /// </summary>
        private readonly string m_PERootDir;
        #endregion
        #endregion

        #region Construction
        /// <summary>
        /// Initializes a new instance of the <see cref="IdentXmlReaderV15"/> class.
        /// </summary>
        /// <param name="parseConstants">The parse constants.</param>
        /// <param name="insideCreateSyslib">set to True if inside create syslib mode</param>
        public IdentXmlReaderV15(IParseConstants parseConstants, bool insideCreateSyslib, IImTypeFactory typeFactory)
        {
            // parseConstants is required because every constant and index read calls
            // CreateInitInfo on it.
            if (null == parseConstants)
                {
                throw new ArgumentNullException("parseConstants");
                }
            m_ParseConstants = parseConstants;
            // The root directory is captured once here, so the schema path used by this instance
            // does not follow later changes to the platform environment.
            m_PERootDir = PlatformEnvironment.RootDirectory;
            // When true, the string overload skips schema validation even if the XSD file is
            // present.
            ExectutedInCreateSysLibMode = insideCreateSyslib;
            m_TypeFactory = typeFactory;
            // One serializer is built per instance and shared by every GetImType and
            // GetImArrayType call; it is created with the given type factory and a null second
            // argument.
            m_ImTypeStringSerializer = new ImTypeStringSerializer(typeFactory, null);
        }
        #endregion

        #region Public methods/properties
        /// <inheritdoc />
        public XmlReaderSettings XmlReaderSetting { get; set; }
        #endregion

        #region Protected methods/properties

        /// <inheritdoc />
        public IdentXmlType ReadIdentData(XmlReader reader)
            {
            // Skips forward until the current node is named Ident or the stream ends; if the
            // reader already stands on an Ident element, nothing is read. When no Ident exists,
            // the loop stops at EOF and ReadIdentAttributes then fails on the missing Scope
            // attribute.
            while (reader.Name != IdentXmlConstants.Ident && false == reader.EOF)
                {
                reader.Read();
                }

            var identData = new IdentXmlType();
            // Attributes must be taken while the reader is still on the Ident start element,
            // because the loop below moves it away.
            this.ReadIdentAttributes(identData, reader);
            // Walks the Ident's descendants until its end tag or until an Access element has been
            // read.
            while (reader.Read())
                {
                // Reaching the Ident end tag means the Ident had no Access child, so Access stays
                // unset.
                if (reader.Name == IdentXmlConstants.Ident && reader.NodeType == XmlNodeType.EndElement)
                    {
                    break;
                    }
                if (reader.IsStartElement())
                    {
                    if (IdentXmlConstants.CrossRefInfo == reader.Name)
                        {
                        // Cross-reference locations are parsed by the shared helper; a later
                        // CrossRefInfo element would replace earlier ones.
                        identData.XRefLocations = GeneralIdentManagerXml.ReadCrossRefInfos(reader, 0);
                        }

                    if (IdentXmlConstants.Access == reader.Name)
                        {
                        // The Version read from the Ident attributes is passed on so instruction
                        // reading can depend on the document version. Reading stops after the
                        // first Access; the enclosing Ident end tag is left for the caller, so any
                        // content after Access is not processed here.
                        identData.Access = this.ReadAccess(reader, identData.Version);
                        break;
                        }
                    }
                }
            return identData;
            }

        /// <inheritdoc />
        public IdentXmlType ReadIdentData(string xmlSource)
            {
            // Setting up XmReader with XsdSchema Validation
            var xrs = SecureXmlReaderSettings.CreateXmlReaderSettings();
            // Comments and whitespace are dropped so that the single reader.Read() steps in the
            // helpers land on elements and end tags, which positional checks such as
            // ReadAddressData and GetImType rely on.
            xrs.IgnoreComments = true;
            xrs.IgnoreWhitespace = true;
            string xsdFilePath;
            // Validation is switched on only when both conditions hold: the schema file exists and
            // the reader is not running in CreateSysLib mode.
            if (this.GetXsdFilePath(out xsdFilePath) && !ExectutedInCreateSysLibMode)
                {
                xrs.Schemas.Add(null, xsdFilePath);
                xrs.ValidationType = ValidationType.Schema;
                // The handler throws, so the first validation error aborts the whole read instead
                // of being collected.
                xrs.ValidationEventHandler += XmlValidationErrorHandler;
                }
            // The settings are kept in the property because ReadBlockInterfaceInfoData creates a
            // second reader over its fragment with the same settings.
            XmlReaderSetting = xrs;
            var reader = XmlReader.Create(new StringReader(xmlSource), this.XmlReaderSetting);
            if (null == reader)
                {
                throw new IdentManagerException("Could not create XmlReader");
                }

            var identData = this.ReadIdentData(reader);
            // The reader is closed only after the complete tree has been built; the returned
            // IdentXmlType holds no reference to it.
            reader.Close();
            return identData;
            }
        #endregion
        #region Private methods/properties

        /// <summary>
        /// Gets the init info for constant depending on the variable types 
        /// </summary>
        /// <param name="reader">Xml Reader</param>
        /// <param name="parseConstants">Parse constants</param>
        /// <returns>initinfo</returns>
        internal static IInitInfo GetInitInfofromXml(XmlReader reader, IParseConstants parseConstants)
            {
            // The TryParse result is ignored, so a missing or unknown Type attribute leaves tc at
            // the default TypeClass value; parsing ignores case.
            TypeClass tc;
            System.Enum.TryParse(reader[IdentXmlConstants.Typeattr], true, out tc);
            Format format = GeneralIdentManagerXml.ParseFormat(reader[IdentXmlConstants.Formatattr]);
            FormatFlags formatFlags = IdentXmlReaderUtils.ReadFormatFlags(reader[IdentXmlConstants.FormatFlagsattr]);

            // For the four string types this instance is returned directly; for all other types it
            // is replaced by the one built from the decoded bytes.
            IInitInfo initinfo = parseConstants.CreateInitInfo();
            // String constants carry only type and format here; their text is taken from the
            // ValueString attribute in ReadConstantData.
            if (TypeClass.PlcWString == tc || TypeClass.PlcString == tc || TypeClass.S7String == tc || TypeClass.S7WString == tc)
                {
                initinfo.DataType = tc;
                initinfo.ConstantFormat = format;
                initinfo.ConstantFormatFlags = formatFlags;
                }
            else
                {
                // The Value attribute holds the constant as bin-hex text; it is decoded in chunks
                // of up to 100 bytes until ReadContentAsBinHex returns 0. For example, 16 hex
                // digits give 8 bytes in the first call, and the second call returns 0 and ends
                // the loop.
                reader.MoveToAttribute(IdentXmlConstants.Valueattr);
                List<byte> valueconverted = new List<byte>();
                byte[] buffer = new byte[100];
                int len;
                while ((len = reader.ReadContentAsBinHex(buffer, 0, 100)) != 0)
                    {
                    for (int i = 0; i < len; i++)
                        {
                        valueconverted.Add(buffer[i]);
                        }
                    }
                // The decoded bytes, together with type and format, are turned into the typed
                // value fields by GetInitInfofromByteArray.
                initinfo = GetInitInfofromByteArray(valueconverted, tc, format, formatFlags, parseConstants);
                }
            return initinfo;
            }

        /// <summary>
        /// Builds an init info from raw constant bytes, choosing the value field by type class;
        /// multi-byte fields are read with BinaryReader, that is little-endian, in the fixed order
        /// written below.
        /// </summary>
        private static IInitInfo GetInitInfofromByteArray(List<byte> constantValue, TypeClass constantType, Format constantFormat, FormatFlags formatFlags, IParseConstants parseConstants)
            {
            IInitInfo initinfo = parseConstants.CreateInitInfo();
            initinfo.DataType = constantType;
            initinfo.ConstantFormat = constantFormat;
            initinfo.ConstantFormatFlags = formatFlags;

            MemoryStream ms = new MemoryStream(constantValue.ToArray());
            BinaryReader br = new BinaryReader(ms);

            switch (initinfo.DataType)
                {
                case TypeClass.PlcWString:
                case TypeClass.PlcString:
                    byte[] bytee = new byte[ms.Length];
                    initinfo.StringVal = bytee;
                    break;
                // S7Any and S7Time share the any-pointer layout of 10 bytes: syntax id 1, data
                // type 1, count 2, DB number 2 and pointer 4.
                case TypeClass.S7Any:
                case TypeClass.S7Time:
                    S7Any anyValue = new S7Any();
                    anyValue.syntax_id = br.ReadByte();
                    anyValue.datatyp = br.ReadByte();
                    anyValue.count = br.ReadUInt16();
                    anyValue.pointer_val.DbNumber = br.ReadUInt16();
                    anyValue.pointer_val.Ptr = br.ReadUInt32();
                    initinfo.AnyVal = anyValue;
                    break;
                // Date and time is eight single bytes, read in the order year, month, day, hours,
                // minutes, seconds, msecs and ms_wd.
                case TypeClass.S7DateAndTime:
                    S7DateTime s7Date = new S7DateTime();
                    s7Date.year = br.ReadByte();
                    s7Date.month = br.ReadByte();
                    s7Date.day = br.ReadByte();
                    s7Date.hours = br.ReadByte();
                    s7Date.minutes = br.ReadByte();
                    s7Date.seconds = br.ReadByte();
                    s7Date.msecs = br.ReadByte();
                    s7Date.ms_wd = br.ReadByte();
                    initinfo.DateAndTimeVal = s7Date;
                    break;
                // Date and LTime takes 12 bytes: a 2-byte year, six single bytes from month to
                // seconds, and a 4-byte nanoseconds field.
                case TypeClass.S7DateAndLTime:
                    S7DateLTime s7DateLTime = new S7DateLTime();
                    s7DateLTime.year = br.ReadUInt16();
                    s7DateLTime.month = br.ReadByte();
                    s7DateLTime.day = br.ReadByte();
                    s7DateLTime.weekday = br.ReadByte();
                    s7DateLTime.hours = br.ReadByte();
                    s7DateLTime.minutes = br.ReadByte();
                    s7DateLTime.seconds = br.ReadByte();
                    s7DateLTime.nanoseconds = br.ReadUInt32();
                    initinfo.DateAndLTimeVal = s7DateLTime;
                    break;
                // A pointer takes 6 bytes: a 2-byte DB number followed by a 4-byte pointer value.
                case TypeClass.S7Pointer:
                    S7Pointer pointer = new S7Pointer();
                    pointer.DbNumber = br.ReadUInt16();
                    pointer.Ptr = br.ReadUInt32();
                    initinfo.PointerVal = pointer;
                    break;
                // All other types go into Value64. More than 8 bytes yields zero; otherwise 8
                // bytes are read as a signed little-endian integer and cast bit for bit, so 01 00
                // 00 00 00 00 00 00 gives 1 and eight FF bytes give ulong.MaxValue.
                default:
                    if (constantValue.Count > 8)
                        {
                        initinfo.Value64 = 0;
                        }
                    else
                        {
                        initinfo.Value64 = (ulong)br.ReadInt64();
                        }
                    break;
                }
            // Closing the BinaryReader also closes the MemoryStream it wraps.
            br.Close();
            return initinfo;
            }

        /// <summary>
        /// Reads an access
        /// </summary>
        /// <param name="reader">reader</param>
        /// <param name="identXmlVersion">Version of the ident ocument, that is currently read</param>
        /// <returns>read access</returns>
        private AccessXmlType ReadAccess(XmlReader reader, Version identXmlVersion)
            {
            // Expects the reader on the Access start element; the first Read moves to its single
            // child, whose name chooses the item reader and the matching ItemBL tag.
            AccessXmlType accessXmlType = new AccessXmlType();
            reader.Read();
            // A child name not listed here leaves Item null and ItemBL at its default value.
            switch (reader.Name)
                {
                case IdentXmlConstants.BlockInterfaceInfo:
                    accessXmlType.Item = this.ReadBlockInterfaceInfoData(reader);
                    accessXmlType.ItemBL = IdentXmlTypes.BlockInterfaceInfo;
                    break;
                case IdentXmlConstants.Expression:
                    accessXmlType.Item = this.ReadExpressionData(reader);
                    accessXmlType.ItemBL = IdentXmlTypes.Expression;
                    break;
                case IdentXmlConstants.Ident:
                    // An Ident child is recorded only as a marker; none of its content is read
                    // here.
                    accessXmlType.Item = new EmptyIdentXmlType();
                    accessXmlType.ItemBL = IdentXmlTypes.Ident;
                    break;
                case IdentXmlConstants.Instruction:
                    // Instruction parsing is done by the shared helper, which receives the ident
                    // version read earlier.
                    accessXmlType.Item = ReadInstructionXmlData.ReadInstructionData(reader, identXmlVersion);
                    accessXmlType.ItemBL = IdentXmlTypes.Instruction;
                    break;
                case IdentXmlConstants.MigrationInstruction:
                    accessXmlType.Item = this.ReadMigrationInstructionData(reader);
                    accessXmlType.ItemBL = IdentXmlTypes.MigrationInstruction;
                    break;
                case IdentXmlConstants.Label:
                    accessXmlType.Item = new LabelXmlType();
                    accessXmlType.ItemBL = IdentXmlTypes.Label;
                    break;
                case IdentXmlConstants.ThisBlock:
                    accessXmlType.Item = new ThisBlockXmlType();
                    accessXmlType.ItemBL = IdentXmlTypes.ThisBlock;
                    break;
                case IdentXmlConstants.DirectType:
                    accessXmlType.Item = this.ReadDirectType(reader);
                    accessXmlType.ItemBL = IdentXmlTypes.DirectType;
                    break;
                case IdentXmlConstants.ReferenceOperand:
                    accessXmlType.Item = this.ReadReferenceOperand(reader);
                    accessXmlType.ItemBL = IdentXmlTypes.ReferenceOperand;
                    break;
                case IdentXmlConstants.FBTBlock:
                    accessXmlType.Item = this.ReadFbtBlockData(reader);
                    accessXmlType.ItemBL = IdentXmlTypes.FBTBlock;
                    break;
                case IdentXmlConstants.Address:
                    accessXmlType.Item = this.ReadAddressData(reader);
                    accessXmlType.ItemBL = IdentXmlTypes.Address;
                    break;
                case IdentXmlConstants.Alarm:
                    accessXmlType.Item = this.ReadAlarmData(reader);
                    accessXmlType.ItemBL = IdentXmlTypes.Alarm;
                    break;
                case IdentXmlConstants.Constant:
                    accessXmlType.Item = this.ReadConstantData(reader);
                    accessXmlType.ItemBL = IdentXmlTypes.Constant;
                    break;
                case IdentXmlConstants.GlobalAccess:
                    accessXmlType.Item = this.ReadGlobalAccessData(reader);
                    accessXmlType.ItemBL = IdentXmlTypes.GlobalAccess;
                    break;
                case IdentXmlConstants.StructuredTagAccess:
                    accessXmlType.Item = ReadStructuredTagAccessData(reader);
                    accessXmlType.ItemBL = IdentXmlTypes.StructuredTagAccess;
                    break;
                case IdentXmlConstants.DataTypeAccess:
                    accessXmlType.Item = ReadDataTypeAccessData(reader);
                    accessXmlType.ItemBL = IdentXmlTypes.DataTypeAccess;
                    break;
                case IdentXmlConstants.IndirectDBAccess:
                    accessXmlType.Item = ReadIndirectDbAccessData(reader);
                    accessXmlType.ItemBL = IdentXmlTypes.IndirectDBAccess;
                    break;
                case IdentXmlConstants.InterfaceAccess:
                    accessXmlType.Item = this.ReadInterfaceAccessData(reader);
                    accessXmlType.ItemBL = IdentXmlTypes.InterfaceAccess;
                    break;
                case IdentXmlConstants.SimaticStorage:
                    accessXmlType.Item = this.ReadSimaticStorageData(reader);
                    accessXmlType.ItemBL = IdentXmlTypes.SimaticStorage;
                    break;
                case IdentXmlConstants.MultiInstanceAccess:
                    accessXmlType.Item = this.ReadMultiInstAccessData(reader);
                    accessXmlType.ItemBL = IdentXmlTypes.MultInstAccess;
                    break;
                case IdentXmlConstants.SimpleAccess:
                    accessXmlType.Item = this.ReadSimpleAccessData(reader);
                    accessXmlType.ItemBL = IdentXmlTypes.SimpleAccess;
                    break;
                case IdentXmlConstants.FBBlock:
                    accessXmlType.Item = this.ReadFbBlockData(reader);
                    accessXmlType.ItemBL = IdentXmlTypes.FBBlock;
                    break;
                case IdentXmlConstants.FCBlock:
                    accessXmlType.Item = this.ReadFcBlockData(reader);
                    accessXmlType.ItemBL = IdentXmlTypes.FCBlock;
                    break;
                case IdentXmlConstants.OBBlock:
                    accessXmlType.Item = this.ReadObBlockData(reader);
                    accessXmlType.ItemBL = IdentXmlTypes.OBBlock;
                    break;
                case IdentXmlConstants.AufDBBlock:
                    accessXmlType.Item = this.ReadAufDbBlockData(reader);
                    accessXmlType.ItemBL = IdentXmlTypes.AufDBBlock;
                    break;
                case IdentXmlConstants.DepDBBlock:
                    accessXmlType.Item = this.ReadDepDbBlockData(reader);
                    accessXmlType.ItemBL = IdentXmlTypes.DepDBBlock;
                    break;
                case IdentXmlConstants.DataTypeBlock:
                    accessXmlType.Item = ReadDataTypeBlockData(reader);
                    accessXmlType.ItemBL = IdentXmlTypes.DataTypeBlock;
                    break;
                case IdentXmlConstants.CBBlock:
                    accessXmlType.Item = ReadCbBlockData(reader);
                    accessXmlType.ItemBL = IdentXmlTypes.CBBlock;
                    break;
                case IdentXmlConstants.MTHBlock:
                    accessXmlType.Item = ReadMthBlockData(reader);
                    accessXmlType.ItemBL = IdentXmlTypes.MTHBlock;
                    break;
                }
            // One more node is consumed after the item; where this lands depends on how far the
            // chosen item reader has already advanced.
            reader.Read();
            return accessXmlType;
            }

        /// <summary>
        /// All three offsets are required: UInt32.Parse throws on a missing attribute or on text
        /// that is not an unsigned number. They are read before ReadSimaticStorageData, because
        /// that call moves the reader through the access objects.
        /// </summary>
        private MultiInstAccessXmlType ReadMultiInstAccessData(XmlReader reader)
            {
            MultiInstAccessXmlType multiInstAccess = new MultiInstAccessXmlType();
            multiInstAccess.ClassicAbsOffset = UInt32.Parse(reader[IdentXmlConstants.ClassicAbsOffset]);
            multiInstAccess.RetainAbsOffset = UInt32.Parse(reader[IdentXmlConstants.RetainAbsOffset]);
            multiInstAccess.VolatileAbsOffset = UInt32.Parse(reader[IdentXmlConstants.VolatileAbsOffset]);
            this.ReadSimaticStorageData(reader, multiInstAccess);
            multiInstAccess.ImType = GetImType(reader);
            return multiInstAccess;
            }

        private StructuredTagAccessXmlType ReadStructuredTagAccessData(XmlReader reader)
            {
            var structureTagAccessData = new StructuredTagAccessXmlType();
            // UDTName must be read while the reader is still on the element, before
            // ReadSimpleAccessData advances it.
            structureTagAccessData.UDTName = reader[IdentXmlConstants.UDTName];
            this.ReadSimpleAccessData(reader, structureTagAccessData);
            return structureTagAccessData;
            }

        private SimpleAccessXmlType ReadSimpleAccessData(XmlReader reader)
            {
            var simpleAccessData = new SimpleAccessXmlType();
            return this.ReadSimpleAccessData(reader, simpleAccessData);
            }

        private SimpleAccessXmlType ReadSimpleAccessData(XmlReader reader, SimpleAccessXmlType simpleAccessData)
            {
            // Range is required and parsed case-sensitively; a missing or unknown value throws.
            simpleAccessData.Range = (OperandRange)System.Enum.Parse(typeof(OperandRange), reader[IdentXmlConstants.Rangeattr]);
            string simpleAccessModifierAttrVal = reader[IdentXmlConstants.SimpleAccessModifierattr];
            // A missing or empty modifier, or "BitAccess" in any case, maps to None; any other
            // text must match a SimpleAccessModifier name exactly or Enum.Parse throws.
            simpleAccessData.SimpleAccessModifier = string.IsNullOrEmpty(simpleAccessModifierAttrVal) ||
                    simpleAccessModifierAttrVal.Equals("BitAccess", StringComparison.InvariantCultureIgnoreCase)
                ? SimpleAccessModifier.None
                : (SimpleAccessModifier)System.Enum.Parse(typeof(SimpleAccessModifier), simpleAccessModifierAttrVal);
            // Storage data comes after the attribute reads because ReadAccessObjects moves the
            // reader off the element.
            this.ReadSimaticStorageData(reader, simpleAccessData);
            // ReadAccessObjects stops on the TypeData start element, so GetImType finds it on its
            // first check.
            simpleAccessData.ImType = GetImType(reader);
            return simpleAccessData;
            }

        private IndirectDbAccessXmlType ReadIndirectDbAccessData(XmlReader reader)
            {
            var indirectDbAccessData = new IndirectDbAccessXmlType();
            this.ReadSimaticStorageData(reader, indirectDbAccessData);
            indirectDbAccessData.ImType = GetImType(reader);
            return indirectDbAccessData;
            }
        private DataTypeAccessXmlType ReadDataTypeAccessData(XmlReader reader)
            {
            var dataTypeAccessData = new DataTypeAccessXmlType();
            this.ReadSimaticStorageData(reader, dataTypeAccessData);
            dataTypeAccessData.ImType = GetImType(reader);
            return dataTypeAccessData;
            }

        private InterfaceAccessXmlType ReadInterfaceAccessData(XmlReader reader)
            {
            var interfaceAccessData = new InterfaceAccessXmlType();
            this.ReadSimaticStorageData(reader, interfaceAccessData);
            interfaceAccessData.ImType = GetImType(reader);
            return interfaceAccessData;
            }

        private GlobalAccessXmlType ReadGlobalAccessData(XmlReader reader)
            {
            var globalAccessData = new GlobalAccessXmlType();
            // DbNumber is optional; a present value is parsed as UInt16, so numbers above 65535
            // throw an OverflowException.
            if (!string.IsNullOrEmpty(reader[IdentXmlConstants.DbNumberattr]))
                {
                globalAccessData.DbNumber = UInt16.Parse(reader[IdentXmlConstants.DbNumberattr]);
                }
            // AccessedArea is optional and, when present, must match a ParameterArea name exactly.
            if (!string.IsNullOrEmpty(reader[IdentXmlConstants.AccessedAreaattr]))
                {
                globalAccessData.AccessedArea = (ParameterArea)System.Enum.Parse(typeof(ParameterArea), reader[IdentXmlConstants.AccessedAreaattr]);
                }
            // Shared storage data and the type are read only after both optional attributes, for
            // the same reader-position reason as in the other access readers.
            this.ReadSimaticStorageData(reader, globalAccessData);
            globalAccessData.ImType = GetImType(reader);
            return globalAccessData;
            }

        private SimaticStorageXmlType ReadSimaticStorageData(XmlReader reader)
            {
            var storageData = new SimaticStorageXmlType();
            return this.ReadSimaticStorageData(reader, storageData);
            }

        /// <summary>
        /// Fills the shared storage part of any access type: AbsOffset and AccessModifier are
        /// optional and keep their defaults when absent, then the access objects are collected.
        /// </summary>
        private SimaticStorageXmlType ReadSimaticStorageData(XmlReader reader, SimaticStorageXmlType simaticStorageData)
            {
            if (!string.IsNullOrEmpty(reader[IdentXmlConstants.AbsOffsetattr]))
                {
                simaticStorageData.AbsOffset = UInt32.Parse(reader[IdentXmlConstants.AbsOffsetattr]);
                }
            if (!string.IsNullOrEmpty(reader[IdentXmlConstants.AccessModifierattr]))
                {
                simaticStorageData.AccessModifier = (AccessModifier)System.Enum.Parse(typeof(AccessModifier), reader[IdentXmlConstants.AccessModifierattr]);
                }
            simaticStorageData.AccessObjects = this.ReadAccessObjects(reader);
            return simaticStorageData;
            }

        /// <summary>
        /// Reads forward node by node, adding each AccessObject start element. It stops on a
        /// TypeData start element, which is left for GetImType, or on the end tag of one of the
        /// container elements listed below.
        /// </summary>
        internal List<AccessObjectXmlType> ReadAccessObjects(XmlReader reader)
            {
            List<AccessObjectXmlType> accessObjects = new List<AccessObjectXmlType>();
            while (true)
                {
                reader.Read();
                if (reader.Name == IdentXmlConstants.AccessObject && XmlNodeType.EndElement != reader.NodeType)
                    {
                    // ReadAccessObject consumes the element up to its own end tag, so nested Ident
                    // and Index content is not seen again by this loop.
                    accessObjects.Add(this.ReadAccessObject(reader));
                    }
                if (reader.Name == IdentXmlConstants.TypeData && XmlNodeType.EndElement != reader.NodeType)
                    {
                    break;
                    }
                // Only end tags are acted on here; start tags with these names are passed over.
                if (reader.Name == IdentXmlConstants.SimaticStorage || reader.Name == IdentXmlConstants.GlobalAccess ||
                    reader.Name == IdentXmlConstants.StructuredTagAccess || reader.Name == IdentXmlConstants.InterfaceAccess ||
                    reader.Name == IdentXmlConstants.DataTypeAccess || reader.Name == IdentXmlConstants.MultiInstanceAccess ||
                    reader.Name == IdentXmlConstants.Access)
                    {
                    if (XmlNodeType.EndElement == reader.NodeType)
                        {
                        break;
                        }
                    }
                }

            return accessObjects;
            }

        /// <summary>
        /// Reads AccessObject element via reader and return as AccessObjectCollection
        /// only one level should be read at each time, all embedded elements should have been read
        /// </summary>
        /// <param name="reader">XmlReader</param>
        /// <returns>AccessObject read</returns>
        protected AccessObjectXmlType ReadAccessObject(XmlReader reader)
            {
            // Expects the reader on an AccessObject start element. It collects index idents,
            // TypeData and ArrayTypeData until the AccessObject end tag.
            AccessObjectXmlType accessObject = new AccessObjectXmlType();
            // Names are stored XML-encoded, so DecodeName reverses XmlConvert.EncodeName escaping
            // before use.
            accessObject.Name = XmlConvert.DecodeName(reader[IdentXmlConstants.Name]);
            accessObject.DerefFlagsValue = DerefFlags.None;
            DerefFlags derefFlags;
            // DerefFlags is parsed ignoring case; a missing or unknown value keeps None.
            if (System.Enum.TryParse(reader[IdentXmlConstants.DerefFlags], true, out derefFlags))
                {
                accessObject.DerefFlagsValue = derefFlags;
                }

            List<IdentXmlType> indexidents = new List<IdentXmlType>();
            // Runs until the reader stands on an AccessObject end tag or on an empty AccessObject
            // element. An empty element met on entry therefore produces an object with no index
            // idents, and the loop is never entered.
            while (reader.Name != IdentXmlConstants.AccessObject
                 || (XmlNodeType.EndElement != reader.NodeType && !reader.IsEmptyElement))
                {
                reader.Read();
                IdentXmlType taginfo;
                if (reader.Name == IdentXmlConstants.Ident && XmlNodeType.EndElement != reader.NodeType)
                    {
                    // A nested Ident is parsed recursively and becomes one index ident.
                    taginfo = this.ReadIdentData(reader);
                    }
                else if (reader.Name == IdentXmlConstants.Index && XmlNodeType.EndElement != reader.NodeType)
                    {
                    // An Index element holds a literal integer. It is wrapped in a synthetic
                    // constant ident of type Dint in decimal format, so <Index>3</Index> yields
                    // DintVal 3 and ValueString "3".
                    reader.Read();
                    int intval = reader.ReadContentAsInt();
                    IInitInfo info = m_ParseConstants.CreateInitInfo();
                    info.DataType = TypeClass.PlcDint;
                    info.DintVal = intval;
                    info.ConstantFormat = Format.Decimal;
                    ConstantXmlType constantXmlType = new ConstantXmlType();
                    constantXmlType.Format = info.ConstantFormat;
                    constantXmlType.FormatFlags = info.ConstantFormatFlags;
                    // ReadContentAsInt leaves the reader on the Index end tag, so GetImType
                    // expects a TypeData element directly after it.
                    constantXmlType.ImType = GetImType(reader);
                    constantXmlType.Value = info;
                    constantXmlType.ValueString = intval.ToString();
                    AccessXmlType access = new AccessXmlType();
                    access.Item = constantXmlType;
                    access.ItemBL = IdentXmlTypes.Constant;
                    taginfo = new IdentXmlType();
                    taginfo.Scope = OperandScope.Constant;
                    taginfo.CFTagsFormat = true;
                    taginfo.Access = access;
                    }
                else if (reader.Name == IdentXmlConstants.TypeData && XmlNodeType.EndElement != reader.NodeType)
                    {
                    // TypeData sets the access object's own type and, like ArrayTypeData below, is
                    // not added to the index list.
                    accessObject.ImType = GetImType(reader);
                    continue;
                    }
                else if (reader.Name == IdentXmlConstants.ArrayTypeData && XmlNodeType.EndElement != reader.NodeType)
                    {
                    accessObject.ImArrayType = GetImArrayType(reader);
                    continue;
                    }
                else
                    {
                    // Every other node, including end tags, is skipped without producing an index
                    // ident.
                    continue;
                    }
                indexidents.Add(taginfo);
                }
            accessObject.IndexIdents = indexidents;
            return accessObject;
            }

        /// <summary>
        /// Reads the FBBlock XML data.
        /// </summary>
        /// <param name="reader">The XML reader.</param>
        /// <returns>ReadFBXmlData.</returns>
        protected FBBlockXmlType ReadFbBlockData(XmlReader reader)
            {
            // An FB reads the code block fields (type operand data plus ParameterModifiedTS) and
            // additionally the required InterfaceModifiedTS, which is converted to UTC.
            var fbData = new FBBlockXmlType();
            ReadCodeBlockOperandData(reader, fbData);
            fbData.InterfaceModifiedTS = XmlConvert.ToDateTime(reader[IdentXmlConstants.InterfaceModifiedTS], XmlDateTimeSerializationMode.Utc);
            fbData.ImType = GetImType(reader);
            return fbData;
            }

        /// <summary>
        /// Reads the FBTBlock XML data.
        /// </summary>
        /// <param name="reader">The XML reader.</param>
        /// <returns>ReadFBTXmlData.</returns>
        protected FBTBlockXmlType ReadFbtBlockData(XmlReader reader)
            {
            // An FBT block carries only type operand data and its type; it has no parameter or
            // interface timestamps.
            var fbtData = new FBTBlockXmlType();
            ReadTypeOperandData(reader, fbtData);
            fbtData.ImType = GetImType(reader);
            return fbtData;
            }

        /// <summary>
        /// Reads the FCBlock XML data.
        /// </summary>
        /// <param name="reader">The XML reader.</param>
        /// <returns>ReadFCXmlData.</returns>
        protected FCBlockXmlType ReadFcBlockData(XmlReader reader)
            {
            var fcData = new FCBlockXmlType();
            // Unlike FB and CB, an FC reads no InterfaceModifiedTS.
            ReadCodeBlockOperandData(reader, fcData);
            fcData.ImType = GetImType(reader);
            return fcData;
            }

        /// <summary>
        /// Reads the CBBlock XML data.
        /// </summary>
        /// <param name="reader">The XML reader.</param>
        /// <returns>ReadCBXmlData.</returns>
        protected CBBlockXmlType ReadCbBlockData(XmlReader reader)
            {
            var cbData = new CBBlockXmlType();
            ReadCodeBlockOperandData(reader, cbData);
            cbData.InterfaceModifiedTS = XmlConvert.ToDateTime(reader[IdentXmlConstants.InterfaceModifiedTS], XmlDateTimeSerializationMode.Utc);
            cbData.ImType = GetImType(reader);
            return cbData;
            }

        /// <summary>
        /// Reads the MTHBlock XML data.
        /// </summary>
        /// <param name="reader">The XML reader.</param>
        /// <returns>ReadMTHXmlData.</returns>
        protected MTHBlockXmlType ReadMthBlockData(XmlReader reader)
            {
            var oMthData = new MTHBlockXmlType();
            ReadCodeBlockOperandData(reader, oMthData);
            oMthData.ImType = GetImType(reader);
            return oMthData;
            }

        /// <summary>
        /// Reads the OBBlock XML data.
        /// </summary>
        /// <param name="reader">The XML reader.</param>
        /// <returns>ReadOBXmlData.</returns>
        protected OBBlockXmlType ReadObBlockData(XmlReader reader)
            {
            var obData = new OBBlockXmlType();
            ReadCodeBlockOperandData(reader, obData);
            obData.ImType = GetImType(reader);
            return obData;
            }

        /// <summary>
        /// Reads the code block operand XML data.
        /// </summary>
        /// <param name="reader">The XML reader.</param>
        /// <param name="codeBlockOperandXmlType">The code block operand XML data.</param>
        protected void ReadCodeBlockOperandData(XmlReader reader, CodeBlockOperandXmlType codeBlockOperandXmlType)
            {
            // Adds the required ParameterModifiedTS to the type operand fields; both steps only
            // read attributes, so the reader position is unchanged for the caller's GetImType.
            ReadTypeOperandData(reader, codeBlockOperandXmlType);
            codeBlockOperandXmlType.ParameterModifiedTS = XmlConvert.ToDateTime(reader[IdentXmlConstants.ParameterModifiedTS], XmlDateTimeSerializationMode.Utc);
            }

        /// <summary>
        /// Reads the Aufzaehlung DataTypeBlock XML data.
        /// </summary>
        /// <param name="reader">The XML reader.</param>
        /// <returns>ReadAufDbXmlData.</returns>
        protected AufDBBlockXmlType ReadAufDbBlockData(XmlReader reader)
            {
            var aufDbData = new AufDBBlockXmlType();
            ReadDBBlockData(reader, aufDbData);
            aufDbData.ImType = GetImType(reader);
            return aufDbData;
            }

        /// <summary>
        /// Reads the DepositedData DataTypeBlock XML data.
        /// </summary>
        /// <param name="reader">The XML reader.</param>
        /// <returns>ReadDepDbXmlData.</returns>
        protected DepDBBlockXmlType ReadDepDbBlockData(XmlReader reader)
            {
            var depDbData = new DepDBBlockXmlType();
            ReadDBBlockData(reader, depDbData);
            depDbData.ImType = GetImType(reader);
            return depDbData;
            }

        /// <summary>
        /// Reads the DB block XML data.
        /// </summary>
        /// <param name="reader">The XML reader.</param>
        /// <param name="dbBlockXmlType">The DB block XML data.</param>
        protected void ReadDBBlockData(XmlReader reader, DBBlockXmlType dbBlockXmlType)
            {
            // Both DB block variants require InterfaceModifiedTS in addition to the type operand
            // fields.
            ReadTypeOperandData(reader, dbBlockXmlType);
            dbBlockXmlType.InterfaceModifiedTS = XmlConvert.ToDateTime(reader[IdentXmlConstants.InterfaceModifiedTS], XmlDateTimeSerializationMode.Utc);
            }

        /// <summary>
        /// Reads the DataTypeBlock XML data.
        /// </summary>
        /// <param name="reader">The XML reader.</param>
        /// <returns>ReadDataTypeBlockBlockData.</returns>
        protected DataTypeBlockXmlType ReadDataTypeBlockData(XmlReader reader)
            {
            var dataTypeBlockData = new DataTypeBlockXmlType();
            this.ReadTypeOperandData(reader, dataTypeBlockData);
            dataTypeBlockData.InterfaceModifiedTS = XmlConvert.ToDateTime(reader[IdentXmlConstants.InterfaceModifiedTS], XmlDateTimeSerializationMode.Utc);
            // ReadTypeOperandData treats TypeObjectId as optional, but here it is read again as
            // required: a missing attribute makes the Guid constructor throw.
            dataTypeBlockData.TypeObjectId = new Guid(reader[IdentXmlConstants.TypeObjectIdattr]);
            dataTypeBlockData.ImType = GetImType(reader);
            return dataTypeBlockData;
            }

        /// <summary>
        /// Reads the type operand XML data.
        /// </summary>
        /// <param name="reader">The XML reader.</param>
        /// <param name="typeOperandXmlType">The type operand XML data.</param>
        protected void ReadTypeOperandData(XmlReader reader, TypeOperandXmlType typeOperandXmlType)
            {
            // BlockNumber is required; BlockType, TrackingGuid, TypeObjectId and VersionId are
            // optional and keep their defaults when absent.
            typeOperandXmlType.BlockNumber = int.Parse(reader[IdentXmlConstants.BlockNumberattr]);
            if (!string.IsNullOrEmpty(reader[IdentXmlConstants.BlockTypeattr]))
                {
                typeOperandXmlType.BlockType = (BlockClass)System.Enum.Parse(typeof(BlockClass), reader[IdentXmlConstants.BlockTypeattr]);
                }
            if (!string.IsNullOrEmpty(reader[IdentXmlConstants.TrackingGuid]))
                {
                typeOperandXmlType.TrackingGuid = new Guid(reader[IdentXmlConstants.TrackingGuid]);
                }
            if (!string.IsNullOrEmpty(reader[IdentXmlConstants.TypeObjectIdattr]))
                {
                typeOperandXmlType.TypeObjectId = new Guid(reader[IdentXmlConstants.TypeObjectIdattr]);
                }
            if (!string.IsNullOrEmpty(reader[IdentXmlConstants.VersionIdattr]))
                {
                typeOperandXmlType.VersionId = new Guid(reader[IdentXmlConstants.VersionIdattr]);
                }
            // StructureModifiedTS is required for every type operand and is converted to UTC.
            typeOperandXmlType.StructureModifiedTS = XmlConvert.ToDateTime(reader[IdentXmlConstants.StructureModifiedTS], XmlDateTimeSerializationMode.Utc);
            }

        /// <summary>
        /// Reads the constant data.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <returns>The read constant.</returns>
        protected ConstantXmlType ReadConstantData(XmlReader reader)
            {
            ConstantXmlType constantXmlType = new ConstantXmlType();
            // The value is decoded from the Type, Format, FormatFlags and Value attributes; Format
            // and FormatFlags are then copied from the decoded init info so both views agree.
            constantXmlType.Value = IdentXmlReaderV15.GetInitInfofromXml(reader, m_ParseConstants);
            constantXmlType.Format = constantXmlType.Value.ConstantFormat;
            constantXmlType.FormatFlags = constantXmlType.Value.ConstantFormatFlags;
            // For string constants this raw attribute is the only place the value text is kept,
            // since GetInitInfofromXml stores no string value for them.
            constantXmlType.ValueString = reader[IdentXmlConstants.ValueString];
            constantXmlType.ImType = GetImType(reader);
            return constantXmlType;
            }

        /// <summary>
        /// Reads the alarm data.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <returns>The read alarm.</returns>
        protected AlarmXmlType ReadAlarmData(XmlReader reader)
            {
            AlarmXmlType alarmXmlType = new AlarmXmlType();
            // The attribute must be read before ReadToFollowing moves the reader, which goes to
            // the next Ident element in document order, wherever it is.
            alarmXmlType.BlockParameterInfoName = reader[IdentXmlConstants.BlockParameterInfoNameattr];
            reader.ReadToFollowing(IdentXmlConstants.Ident);
            alarmXmlType.Ident = this.ReadIdentData(reader);
            return alarmXmlType;
            }

        /// <summary>
        /// Reads the address data.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <returns>The read address.</returns>
        protected AddressXmlType ReadAddressData(XmlReader reader)
            {
            AddressXmlType addressxmlType = new AddressXmlType();
            // Steps to the first child. When it is not an Ident (compared ignoring case), the
            // address has no ident and two more nodes are skipped; otherwise the nested ident is
            // parsed.
            reader.Read();
            if (!reader.Name.Equals(IdentXmlConstants.Ident, StringComparison.InvariantCultureIgnoreCase))
                {
                addressxmlType.Ident = null;
                reader.Read();
                reader.Read();
                }
            else
                {
                addressxmlType.Ident = this.ReadIdentData(reader);
                }
            return addressxmlType;
            }

        private DirectTypeXmlType ReadDirectType(XmlReader reader)
            {
            // TypeRId is required and must parse as a uint; no child nodes are read and no
            // TypeData is consumed.
            var directTypeXmlType = new DirectTypeXmlType { TypeRId = uint.Parse(reader[IdentXmlConstants.TypeRId]) };
            return directTypeXmlType;
            }

        private ReferenceOperandXmlType ReadReferenceOperand(XmlReader reader)
            {
            ReferenceOperandXmlType referenceOperandXmlType = new ReferenceOperandXmlType();
            // When the first child is ReferencedIdent, ReadIdentData skips forward from it to the
            // first Ident element and parses that one.
            reader.Read();
            if (reader.IsStartElement() && reader.Name == IdentXmlConstants.ReferencedIdent)
                {
                referenceOperandXmlType.ReferencedIdent = this.ReadIdentData(reader);
                }
            // Skips past the remaining nodes of the current name and any end tags so that the
            // following TypeData element can be found by GetImType.
            ReadToNextElement(reader);
            referenceOperandXmlType.SplType = GetImType(reader);
            return referenceOperandXmlType;
            }

        /// <summary>
        /// Accepts a TypeData start element at the current node or exactly one node later; anything
        /// else throws. IsStartElement first moves to content, so a reader left on an attribute is
        /// returned to its element.
        /// </summary>
        private IImType GetImType(XmlReader reader)
            {
            if (reader.IsStartElement() && IdentXmlConstants.TypeData == reader.Name)
                {
                return CreateImTypeFromXml(reader);
                }
            reader.Read();
            if (reader.IsStartElement() && IdentXmlConstants.TypeData == reader.Name)
                {
                return CreateImTypeFromXml(reader);
                }
            throw new IdentStorageManagerException("xml reader did not find TypeData");
            }

        private IImType CreateImTypeFromXml(XmlReader reader)
            {
            // The serializer receives the TypeData element's format attribute and its Type
            // attribute and rebuilds the IImType from them.
            var imTypeSerializerData = new ImTypeSerializerData(reader[IdentXmlConstants.TypeDataFormat], reader[IdentXmlConstants.Typeattr]);
            return m_ImTypeStringSerializer.Deserialize(imTypeSerializerData);
            }

        private IImType GetImArrayType(XmlReader reader)
            {
            // Returns the deserialized type when the reader already stands on an ArrayTypeData
            // start element; otherwise it advances one node before a second check and throws if
            // that fails.
            if (reader.IsStartElement() && IdentXmlConstants.ArrayTypeData == reader.Name)
                {
                return CreateImArrayTypeFromXml(reader);
                }
            reader.Read();
            if (reader.IsStartElement() && IdentXmlConstants.TypeData == reader.Name)
                {
                return CreateImArrayTypeFromXml(reader);
                }
            throw new IdentStorageManagerException("xml reader did not find ArrayTypeData");
            }

        private IImType CreateImArrayTypeFromXml(XmlReader reader)
            {
            // Uses the same attribute pair and the same serializer as CreateImTypeFromXml.
            var imTypeSerializerData = new ImTypeSerializerData(reader[IdentXmlConstants.TypeDataFormat], reader[IdentXmlConstants.Typeattr]);
            return m_ImTypeStringSerializer.Deserialize(imTypeSerializerData);
            }

        /// <summary>
        /// Advances while the reader is on a non-end node with the starting node's name, or on any
        /// end tag, and stops at the first non-end node with a different name. From &lt;A/&gt;
        /// followed by &lt;/B&gt;&lt;C&gt;, it reads past &lt;/B&gt; and stops on &lt;C&gt;.
        /// </summary>
        protected void ReadToNextElement(XmlReader xr)
            {
            string elename = xr.Name;
            while ((XmlNodeType.EndElement != xr.NodeType && xr.Name == elename) || XmlNodeType.EndElement == xr.NodeType)
                {
                xr.Read();
                }
            }

        private MigrationInstructionXmlType ReadMigrationInstructionData(XmlReader reader)
            {
            // VersionId and BlockNumber are required; BlockType starts as ProgramBlock and is
            // replaced only when the attribute parses, ignoring case.
            MigrationInstructionXmlType migrationInstrXmlType = new MigrationInstructionXmlType
            {
                VersionId = new Guid(reader[IdentXmlConstants.VersionIdattr]),
                BlockNumber = int.Parse(reader[IdentXmlConstants.BlockNumberattr]),
                BlockType = BlockClass.ProgramBlock,
                OriginPartName = reader[IdentXmlConstants.MigrationOrigPartName]
            };
            BlockClass blockClass;
            if (System.Enum.TryParse(reader[IdentXmlConstants.BlockTypeattr], true, out blockClass))
                {
                migrationInstrXmlType.BlockType = blockClass;
                }
            return migrationInstrXmlType;
            }

        private ExpressionXmlType ReadExpressionData(XmlReader reader)
            {
            // BRIVOBEX_UId is required; ConstantValue is optional and stays unset when missing or
            // not an int.
            ExpressionXmlType expressionXmlType = new ExpressionXmlType
            {
                BRIVOBEX_UId = int.Parse(reader[IdentXmlConstants.BRIVOBEX_UId])
            };
            int constVal;
            if (int.TryParse(reader[IdentXmlConstants.ConstantValue], out constVal))
                {
                expressionXmlType.ConstantValue = constVal;
                }
            expressionXmlType.ImType = GetImType(reader);
            return expressionXmlType;
            }

        /// <summary>
        /// Reads BlockInterfaceInfo from xml
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <returns>BlockInterfaceInfoXmlType.</returns>
        protected BlockInterfaceInfoXmlType ReadBlockInterfaceInfoData(XmlReader reader)
            {
            // Both timestamps are required and converted to UTC; BlockType and CreationId start at
            // UndefinedBlock and 0 and are overwritten only when their attributes are present and
            // valid.
            var biInfo =
                new BlockInterfaceInfoXmlType
                    {
                        ParameterModifiedTS =
                            XmlConvert.ToDateTime(reader[IdentXmlConstants.ParameterModifiedTS], XmlDateTimeSerializationMode.Utc),
                        StructureModifiedTS =
                            XmlConvert.ToDateTime(reader[IdentXmlConstants.StructureModifiedTS], XmlDateTimeSerializationMode.Utc),
                        BlockType = BlockClass.UndefinedBlock,
                        CreationId = 0
                    };
            BlockClass blockClass;
            if (System.Enum.TryParse(reader[IdentXmlConstants.BlockTypeattr], true, out blockClass))
                {
                biInfo.BlockType = blockClass;
                }
            if (!string.IsNullOrEmpty(reader[IdentXmlConstants.CreationIdAttr]))
                {
                // CreationId is parsed as a long when present; non-numeric text throws.
                biInfo.CreationId = long.Parse(reader[IdentXmlConstants.CreationIdAttr]);
                }
            // ReadOuterXml copies the whole BlockInterfaceInfo element as text and moves the outer
            // reader past it. The copy is then parsed twice: once for its Ident and once for its
            // Parameter elements.
            string embeddedident = reader.ReadOuterXml();
            var xmlReader = XmlReader.Create(new StringReader(embeddedident), this.XmlReaderSetting);
            // A separate instance parses the Ident, because calling this instance's string
            // overload would replace its XmlReaderSetting. It gets the same constants, mode and
            // type factory.
            var reader1 = new IdentXmlReaderV15(m_ParseConstants, ExectutedInCreateSysLibMode, m_TypeFactory);
            biInfo.Ident = reader1.ReadIdentData(embeddedident);
            List<ParameterXmlType> parameter = new List<ParameterXmlType>();
            // Every node of the copy is scanned, so Parameter elements at any depth, including
            // those inside nested idents, are collected into this list.
            while (xmlReader.Read())
                {
                if (xmlReader.Name == IdentXmlConstants.Parameter && XmlNodeType.EndElement != xmlReader.NodeType)
                    {
                    ParameterXmlType b = this.ReadParameter(xmlReader);
                    parameter.Add(b);
                    }
                }
            biInfo.Parameter = parameter;
            return biInfo;
            }

        private ParameterXmlType ReadParameter(XmlReader reader)
            {
            // Name is decoded from its XML-encoded form; Section is required and must match a
            // Section name exactly.
            ParameterXmlType parameterXmlType = new ParameterXmlType
            {
                Name = XmlConvert.DecodeName(reader[IdentXmlConstants.Name]),
                Section = (Section)System.Enum.Parse(typeof(Section), reader[IdentXmlConstants.Section])
            };
            if (!string.IsNullOrEmpty(reader[IdentXmlConstants.Area]))
                {
                // Area is optional; InterfaceFlags below is required and, through Enum.Parse, may
                // list several flag names separated by commas.
                parameterXmlType.Area = (ParameterArea)System.Enum.Parse(typeof(ParameterArea), reader[IdentXmlConstants.Area]);
                }
            parameterXmlType.InterfaceFlags = (InterfaceFlags)System.Enum.Parse(typeof(InterfaceFlags), reader[IdentXmlConstants.InterfaceFlags]);
            // The parameter's TypeData must be the current node or the very next one.
            parameterXmlType.ImType = GetImType(reader);
            return parameterXmlType;
            }

        /// <summary>
        /// Reads a Ident
        /// </summary>
        /// <param name="identData">Identdata</param>
        /// <param name="reader">Used reader</param>
        protected void ReadIdentAttributes(IdentXmlType identData, XmlReader reader)
            {
            // Reads every attribute while the reader is on the Ident start element; Scope is
            // required and parsed case-sensitively.
            identData.Name = XmlConvert.DecodeName(reader[IdentXmlConstants.Name]);
            identData.Scope = (OperandScope)System.Enum.Parse(typeof(OperandScope), reader[IdentXmlConstants.Scopeattr]);
            int id;
            // A missing or non-numeric Refid becomes 0, because TryParse sets the out value to 0
            // when it fails.
            int.TryParse(reader[IdentXmlConstants.Refid], out id);
            identData.RefId = id;
            // A missing Version becomes 0.0.0; a present but malformed value makes the Version
            // constructor throw.
            identData.Version = new Version(reader[IdentXmlConstants.VersionAttr] ?? "0.0.0");
            string identStateString = reader[IdentXmlConstants.IdentStateAttr];
            // A missing or empty IdentState maps to None; otherwise it must match an IdentStates
            // name exactly.
            identData.IdentState = string.IsNullOrEmpty(identStateString) ? IdentStates.None : (IdentStates)System.Enum.Parse(typeof(IdentStates), identStateString);
            string failsafestring = reader[IdentXmlConstants.FailSafe];
            // Failsafe is true only for text that Convert.ToBoolean reads as true, such as "True";
            // an empty value gives false and other text throws a FormatException.
            identData.Failsafe = !string.IsNullOrEmpty(failsafestring) && Convert.ToBoolean(failsafestring);
            }

        /// <summary>
        /// Returns the Path to the schema file.
        /// </summary>
        /// <param name="xsdFilePath">Path to the schema file.</param>
        /// <returns>True, if the xsd file exists.</returns>
        private bool GetXsdFilePath(out string xsdFilePath)
            {
            // The path is always set, even when the file is missing, so the out value should be
            // used only when the method returns true.
            xsdFilePath = Path.Combine(m_PERootDir, s_RelativeXsdPathV15);
            if (File.Exists(xsdFilePath))
                {
                return true;
                }
            return false;
            }

        /// <summary>
        /// Represents the XML schema validation error.
        /// </summary>
        /// <param name="sender">An Object that indicates from which source this method was called</param>
        /// <param name="e">Additional technical details about the exception</param>
        public void XmlValidationErrorHandler(object sender, ValidationEventArgs e)
            {
            // The exception is raised inside the XmlReader's Read call, so it surfaces from
            // ReadIdentData and carries the original schema exception as its inner exception.
            throw new IdentManagerException("Ident XML validation failed", e.Exception);
            }
        #endregion

        #region Intern data
        #region PE
        /// <summary>
        /// The parse constants
        /// </summary>
        private readonly IParseConstants m_ParseConstants;
        #endregion

        /// <summary>
        /// Shared by all type reads of this instance and created once in the constructor.
        /// </summary>
        private readonly IImTypeStringSerializer m_ImTypeStringSerializer;

        /// <summary>
        /// gets the flag, whether the xml reading is executed in the mode "CreateSysLib",
        /// which means it was called from SplConsole during the creation of PLC language libraries
        /// </summary>
        private bool ExectutedInCreateSysLibMode { get; }

        /// <summary>
        /// Creates the instruction reader on first access and reuses it for every later Instruction
        /// element.
        /// </summary>
        private ReadInstructionXmlData ReadInstructionXmlData { get { return m_ReadInstructionXmlData ?? (m_ReadInstructionXmlData = new ReadInstructionXmlData()); } }
        #endregion
        /// <summary>
        /// Kept so the nested reader created in ReadBlockInterfaceInfoData is built with the same
        /// type factory.
        /// </summary>
        private IImTypeFactory m_TypeFactory;
        }
    }
