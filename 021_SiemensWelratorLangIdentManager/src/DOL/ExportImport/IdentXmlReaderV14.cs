/*
 * Reads ident descriptions written in the V14 XML layout and turns them into IdentXmlType object
 * trees. ReadIdentData(string) sets up an XmlReader, with schema validation only when the XSD file
 * exists under the platform root and the reader is not in create-syslib mode, then passes it to
 * ReadIdentData(XmlReader). That method reads the Ident element's attributes, its CrossRefInfo and
 * its Access child. ReadAccess picks one reader per child element name, and the storage-style
 * readers collect AccessObject children whose nested Ident and Index elements make the readers
 * recurse. All of them move one forward-only XmlReader, so each method depends on where its caller
 * left the reader and leaves it where the caller expects the next node.
 */
#region Using directives
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Xml;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.AlarmServices.Interfaces;
using Siemens.Welrator.Lang.BlockHandling.Interfaces;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.Interfaces;
using Siemens.Welrator.Lang.CrossReference.Interfaces;
using Siemens.Welrator.Lang.CrossReference.Internal.Model;
using Siemens.Welrator.Lang.IdentManager.DOL;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.ImInterfaces;
using Siemens.Welrator.Lang.IdentManager.ImLibrary;
using Siemens.Welrator.Lang.MC7plus.External;
using Siemens.Welrator.Lang.NamedValueTypes.DOLInternal.TypeSystem;
using Siemens.Welrator.Lang.NamedValueTypes.DOLInternal.TypeSystem.DataView;
using Siemens.Welrator.Lang.NamedValueTypes.DOLInternal.TypeSystem.Tia;
using Siemens.Welrator.Lang.NamedValueTypes.Interfaces.TypeSystem;
using Siemens.Welrator.Lang.NamedValueTypes.Interfaces.TypeSystem.DatatypeConversion;
using Siemens.Welrator.Lang.NamedValueTypes.Internal.TypeSystem;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Platform.Interfaces.ATree;
using Siemens.Welrator.Lang.Platform.Interfaces.ConstantValueHandling;
using Siemens.Welrator.Lang.Platform.Interfaces.Contact;
using Siemens.Welrator.Lang.PLInterface;
using Siemens.Welrator.Lang.Symbols.DOLInternal.MnemonicSets;
using Siemens.Welrator.Lang.Symbols.DOLInternal.ReleaseSwitch;
using Siemens.Welrator.Lang.Symbols.Interfaces;
using Siemens.Welrator.Lang.Symbols.Interfaces.NameServer;
using Siemens.Welrator.Lang.Symbols.Interfaces.SymbolSet;
using Siemens.Welrator.Lang.Toolbox.DotNet;
using Siemens.Welrator.Lang.Toolbox.DotNet.Extensions.Linq;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.Interfaces.UserTypes;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Converter.Internal.UserTypes;
using Siemens.Welrator.PlcLanguages.DomainServices;
using Siemens.Welrator.PlcLanguages.IdentManager;
using Siemens.Welrator.PlcLanguages.IdentManager.ParticipantCompatibility;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Project.DOM;
using Siemens.Welrator.PlcLanguages.Symbols.DOLInternal.Online;
using Siemens.Welrator.PlcLanguages.Symbols.DOLInternal.Persistence;
using Siemens.Welrator.PlcLanguages.Symbols.DOLInternal.UDTSymbolServices;
using Siemens.Welrator.PlcLanguages.Symbols.DOLInternal.UDTSymbolServices.Persistence;
using Siemens.Welrator.PlcLanguages.SymbolSet.DOLInterface.Provider;
using Siemens.Welrator.PlcLanguages.Target.Interfaces;
using PlcIdentManager = Siemens.Welrator.Lang.IdentManager.DOLInternal;
#endregion

namespace Siemens.Welrator.Lang.IdentManager.DOL.ExportImport
{
	class IdentXmlReaderV14 : IIdentXmlReader
	{
		/// <summary>
		/// Schema location relative to the platform root directory; GetXsdFilePath joins the two
		/// and only turns validation on if the file exists.
		/// </summary>
		const string s_RelativeXsdPathV14 = @"Schema\IdentManager\V14\IdentImportExport.xsd";
		/// <summary>
		/// Fallback operand type used by ReadAccessObject when OperandTypeParser returns null for a
		/// Type or ArrayType attribute.
		/// </summary>
		const TypeClass s_UnknownOperandType = (TypeClass)255;
		/// <summary>
		/// Settings built by ReadIdentData(string). ReadBlockInterfaceInfoData reuses them for its
		/// second reader, so they stay null until the string overload has run on this instance.
		/// </summary>
		XmlReaderSettings _xmlReaderSetting;
		/// <summary>
		/// Captured once in the constructor, so later changes to PlatformEnvironment.RootDirectory
		/// do not change where the schema is looked up.
		/// </summary>
		readonly string m_PERootDir;
		/// <summary>
		/// When true, ReadIdentData(string) skips schema validation even if the XSD file is
		/// present.
		/// </summary>
		readonly bool insideCreateSysLib;
		/// <summary>
		/// Created on first use by the ReadInstructionXmlData property, so an instance that never
		/// meets an Instruction element never allocates it.
		/// </summary>
		ReadInstructionXmlData m_ReadInstructionXmlData;
        /// <summary>
        /// Source of every IInitInfo this reader builds, both for decoded constants and for the
        /// synthetic DINT index constants.
        /// </summary>
        readonly IParseConstants m_ParseConstants;
        /// <summary>
        /// Used only by ReadReferenceOperand to turn the SplType attribute back into a type object.
        /// </summary>
        readonly IImTypeStringSerializer m_ImTypeStringSerializer;
	    /// <summary>
	    /// Kept so ReadBlockInterfaceInfoData can build a second reader instance with the same
	    /// factory.
	    /// </summary>
	    IImTypeFactory m_TypeFactory;

		public XmlReaderSettings XmlReaderSetting
		{
			get { return _xmlReaderSetting; }
			set { _xmlReaderSetting = value; }
		}

		bool ExectutedInCreateSysLibMode { get { return insideCreateSysLib; } }
		ReadInstructionXmlData ReadInstructionXmlData
		{
			get { return m_ReadInstructionXmlData ?? (m_ReadInstructionXmlData = new ReadInstructionXmlData()); }
		}

        /// <summary>
        /// Only parseConstants is checked and throws ArgumentNullException when null; typeFactory
        /// is stored and handed to the serializer as given.
        /// </summary>
        public IdentXmlReaderV14(IParseConstants parseConstants, bool insideCreateSyslib, IImTypeFactory typeFactory)
        {
            if (parseConstants == null)
            {
                throw new ArgumentNullException("parseConstants");
            }
            m_ParseConstants = parseConstants;
        
			m_PERootDir = PlatformEnvironment.RootDirectory;
			insideCreateSysLib = insideCreateSyslib;
            m_TypeFactory = typeFactory;
            m_ImTypeStringSerializer = new ImTypeStringSerializer(typeFactory, null);
		}

        /// <summary>
        /// Read ident data point on 'Ident' tag of xml
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        public IdentXmlType ReadIdentData(XmlReader reader)
        {
            // Moves forward until a node named Ident, which may be a descendant, so callers can
            // pass a reader sitting on a wrapper such as ReferencedIdent. If EOF comes first,
            // ReadIdentAttributes throws because Scope is missing.
            while (reader.Name != "Ident" && !reader.EOF)
                reader.Read();

			IdentXmlType identData = new IdentXmlType();
	
            // Attributes are read here while the reader is still on the Ident start element; the
            // loop below moves it away.
            ReadIdentAttributes(identData, reader);

            while (reader.Read())
            {
                // Nested Idents inside the Access subtree are read by recursive calls that consume
                // their own content, so the first Ident end tag seen here belongs to this element.
                if (reader.Name == "Ident" && reader.NodeType == XmlNodeType.EndElement) break;

                if (reader.IsStartElement() && reader.Name == "CrossRefInfo")
                    identData.XRefLocations = GeneralIdentManagerXml.ReadCrossRefInfos(reader, 0);

                if (reader.IsStartElement() && reader.Name == "Access")
                {
                    identData.Access = ReadAccess(reader, identData.Version);
                    // Access is the last child that matters. Stopping here leaves the reader on
                    // the node ReadAccess ended at, just before this Ident's closing tag.
                    break;
                }
            }
            return identData;
        }

        /// <summary>
        /// Read ident data from string xmlSource
        /// </summary>
        /// <param name="xmlSource"></param>
        /// <returns></returns>
		public IdentXmlType ReadIdentData(string xmlSource)
		{
			var settings = SecureXmlReaderSettings.CreateXmlReaderSettings();
			// Comments and whitespace are dropped, so the Read calls elsewhere that step one node
			// at a time land on elements and end tags, not on text nodes.
			settings.IgnoreComments = true;
			settings.IgnoreWhitespace = true;
			string xsdFilePath;
			// Validation needs both conditions: the XSD file must exist on disk and the reader
			// must not be in create-syslib mode. Otherwise the XML is parsed without any schema
			// check.
			if (GetXsdFilePath(out xsdFilePath) && !ExectutedInCreateSysLibMode)
			{
				settings.Schemas.Add(null, xsdFilePath);
				settings.ValidationType = ValidationType.Schema;
				// Any event passed to this handler throws an IdentManagerException and ends the
				// whole read.
				settings.ValidationEventHandler += XmlValidationErrorHandler;
			}

			XmlReaderSetting = settings;
			
			XmlReader reader = XmlReader.Create(new StringReader(xmlSource), XmlReaderSetting);

            if (reader == null)
            {
                throw new IdentManagerException("Could not create XmlReader");
            }

            IdentXmlType rootIdent = ReadIdentData(reader);

			reader.Close();

			return rootIdent;
		}

        /// <summary>
        /// Builds an IInitInfo from the Type, Format, FormatFlags and Value attributes of the
        /// current element. Type is matched case-insensitively; if it is missing or unparsable,
        /// constantType keeps the enum's default value and takes the binary branch.
        /// </summary>
        internal static IInitInfo GetInitInfofromXml(XmlReader reader, IParseConstants parseConstants)
        {
            TypeClass constantType;
            System.Enum.TryParse(reader["Type"], true, out constantType);
            var constantFormat = GeneralIdentManagerXml.ParseFormat(reader["Format"]);
            var formatFlags = IdentXmlReaderUtils.ReadFormatFlags(reader["FormatFlags"]);
            var initInfo = parseConstants.CreateInitInfo();

            // For string and character types only type and format are stored, and the Value
            // attribute is not read here. ReadConstantData keeps the text form from ValueString.
            if (TypeClass.STRING == constantType ||
                TypeClass.WSTRING == constantType ||
                TypeClass.CHAR == constantType ||
                TypeClass.WCHAR == constantType)
            {
                initInfo.DataType = constantType;
                initInfo.ConstantFormat = constantFormat;
                initInfo.ConstantFormatFlags = formatFlags;
            }
            else
            {
                // Positions the reader on the Value attribute so ReadContentAsBinHex decodes its
                // text. ReadConstantData still reads TypeName and ValueString afterwards, because
                // attribute lookups from an attribute node resolve against the owning element.
                reader.MoveToAttribute("Value");
                var ushortArr = new List<byte>();
                var buf = new byte[100];
                int readlength;
                // Decodes in chunks of up to 100 bytes until the call returns 0, so values longer
                // than one buffer are joined in order. For example, "2A00000000000000" gives the
                // eight bytes 2A 00 … 00.
                while ((readlength = reader.ReadContentAsBinHex(buf, 0, 100)) != 0)
                {
                    for (int i = 0; i < readlength; i++)
                        ushortArr.Add(buf[i]);
                }

                initInfo = GetInitInfofromByteArray(ushortArr, constantType, constantFormat, formatFlags, parseConstants);
            }
            return initInfo;
        }

        /// <summary>
        /// Interprets the decoded bytes according to the data type. BinaryReader reads
        /// little-endian, so the bytes 2A 00 00 00 00 00 00 00 give Value64 = 42. Any case that
        /// needs more bytes than supplied throws EndOfStreamException, and extra trailing bytes are
        /// ignored.
        /// </summary>
        static IInitInfo GetInitInfofromByteArray(List<byte> constantValue, TypeClass constantType, Format constantFormat, FormatFlags formatFlags, IParseConstants parseConstants)
        {
            IInitInfo iniInfroStruct = parseConstants.CreateInitInfo();
            iniInfroStruct.DataType = constantType;
            iniInfroStruct.ConstantFormat = constantFormat;
            iniInfroStruct.ConstantFormatFlags = formatFlags;

            var memoryStream = new MemoryStream(constantValue.ToArray());
            var binaryReader = new BinaryReader(memoryStream);

            switch (iniInfroStruct.DataType)
            {
                case TypeClass.STRING:
                case TypeClass.WSTRING:
                    // Allocates a buffer with the decoded byte count and stores it as StringVal;
                    // the decoded bytes themselves are not copied into it.
                    var capacity = new byte[memoryStream.Length];
                    iniInfroStruct.StringVal = capacity;
                    break;

                case TypeClass.POINTER:
                case TypeClass.ANY:
                    // Consumes 10 bytes in this order: syntax id, data type, count, DB number and
                    // pointer, with the 16- and 32-bit fields little-endian.
                    var anyValue = new S7Any();
                    anyValue.syntax_id = binaryReader.ReadByte();
                    anyValue.datatyp = binaryReader.ReadByte();
                    anyValue.count = binaryReader.ReadUInt16();
                    anyValue.pointer_val.DbNumber = binaryReader.ReadUInt16();
                    anyValue.pointer_val.Ptr = binaryReader.ReadUInt32();
                    iniInfroStruct.AnyVal = anyValue;
                    break;

                case TypeClass.DATE_AND_TIME:
                    // Consumes exactly 8 single-byte fields in the order shown.
                    var dateTimeStruct = new S7DateTime
                    {
                        year = binaryReader.ReadByte(),
                        month = binaryReader.ReadByte(),
                        day = binaryReader.ReadByte(),
                        hours = binaryReader.ReadByte(),
                        minutes = binaryReader.ReadByte(),
                        seconds = binaryReader.ReadByte(),
                        msecs = binaryReader.ReadByte(),
                        ms_wd = binaryReader.ReadByte()
                    };
                    iniInfroStruct.DateAndTimeVal = dateTimeStruct;
                    break;

                case TypeClass.DATE_AND_LTIME:
                    // Consumes 12 bytes: a 16-bit year, six single bytes, then 32-bit nanoseconds.
                    var dateLTimeStruct = new S7DateLTime
                    {
                        year = binaryReader.ReadUInt16(),
                        month = binaryReader.ReadByte(),
                        day = binaryReader.ReadByte(),
                        weekday = binaryReader.ReadByte(),
                        hours = binaryReader.ReadByte(),
                        minutes = binaryReader.ReadByte(),
                        seconds = binaryReader.ReadByte(),
                        nanoseconds = binaryReader.ReadUInt32()
                    };
                    iniInfroStruct.DateAndLTimeVal = dateLTimeStruct;
                    break;

                case TypeClass.VARIANT:
                    // Consumes 6 bytes: a 16-bit DB number, then a 32-bit pointer.
                    var pointerValue = new S7Pointer
                    {
                        DbNumber = binaryReader.ReadUInt16(),
                        Ptr = binaryReader.ReadUInt32()
                    };
                    iniInfroStruct.PointerVal = pointerValue;
                    break;

                default:
                    // More than 8 bytes cannot fit into Value64, so the value becomes 0. Fewer
                    // than 8 make ReadInt64 throw, so this path needs exactly 8 bytes.
                    if (constantValue.Count > 8)
                        iniInfroStruct.Value64 = 0;
                    else
                        iniInfroStruct.Value64 = (ulong) binaryReader.ReadInt64();
                    break;
            }

            binaryReader.Close();

            return iniInfroStruct;
        }


        /// <summary>
        /// Steps into Access and dispatches on the first child element's name. An unknown name
        /// leaves Item null and ItemBL at its default. Each branch leaves the reader where its own
        /// reader stopped, and the final Read below moves on from there.
        /// </summary>
        AccessXmlType ReadAccess(XmlReader reader, Version identXmlVersion)
		{
			var accessData = new AccessXmlType();
			// IgnoreWhitespace is set on the reader settings, so this Read lands directly on the
			// child element.
			reader.Read(); // Move to first element below access

			switch (reader.Name)
			{
				case "BlockInterfaceInfo":
					accessData.Item = ReadBlockInterfaceInfoData(reader);
					accessData.ItemBL = IdentXmlTypes.BlockInterfaceInfo;
					break;

				case "Expression":
					accessData.Item = ReadExpressionData(reader);
					accessData.ItemBL = IdentXmlTypes.Expression;
					break;

				// Ident, Label and ThisBlock carry no attributes that are read here; only a marker
				// object and its kind are recorded.
				case "Ident":
					accessData.Item = new EmptyIdentXmlType();
					accessData.ItemBL = IdentXmlTypes.Ident;
					break;

				case "Instruction":
					accessData.Item = ReadInstructionXmlData.ReadInstructionData(reader, identXmlVersion);
					accessData.ItemBL = IdentXmlTypes.Instruction;
					break;

				case "MigrationInstruction":
					accessData.Item = ReadMigrationInstructionData(reader);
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
					accessData.Item = ReadDirectType(reader);
					accessData.ItemBL = IdentXmlTypes.DirectType;
					break;

				case "ReferenceOperand":
					accessData.Item = ReadReferenceOperand(reader);
					accessData.ItemBL = IdentXmlTypes.ReferenceOperand;
					break;

				case "FBTBlock":
					accessData.Item = ReadFbtBlockData(reader);
					accessData.ItemBL = IdentXmlTypes.FBTBlock;
					break;

				case "Address":
					accessData.Item = ReadAddressData(reader);
					accessData.ItemBL = IdentXmlTypes.Address;
					break;

				case "Alarm":
					accessData.Item = ReadAlarmData(reader);
					accessData.ItemBL = IdentXmlTypes.Alarm;
					break;

				case "Constant":
					accessData.Item = ReadConstantData(reader);
					accessData.ItemBL = IdentXmlTypes.Constant;
					break;

				case "GlobalAccess":
					accessData.Item = ReadGlobalAccessData(reader);
					accessData.ItemBL = IdentXmlTypes.GlobalAccess;
					break;

				case "StructuredTagAccess":
					accessData.Item = ReadStructuredTagAccessData(reader);
					accessData.ItemBL = IdentXmlTypes.StructuredTagAccess;
					break;

				case "DataTypeAccess":
					accessData.Item = ReadDataTypeAccessData(reader);
					accessData.ItemBL = IdentXmlTypes.DataTypeAccess;
					break;

				case "IndirectDBAccess":
					accessData.Item = ReadIndirectDbAccessData(reader);
					accessData.ItemBL = IdentXmlTypes.IndirectDBAccess;
					break;

				case "InterfaceAccess":
					accessData.Item = ReadInterfaceAccessData(reader);
					accessData.ItemBL = IdentXmlTypes.InterfaceAccess;
					break;

				// The element name and the IdentXmlTypes member assigned differ, so renaming
				// either side needs both strings updated.
				case "WelratorStorage":
					accessData.Item = ReadWelratorStorageData(reader);
					accessData.ItemBL = IdentXmlTypes.SimaticStorage;
					break;

				case "MultiInstanceAccess":
					accessData.Item = ReadMultiInstAccessData(reader);
					accessData.ItemBL = IdentXmlTypes.MultInstAccess;
					break;

				case "SimpleAccess":
					accessData.Item = ReadSimpleAccessData(reader);
					accessData.ItemBL = IdentXmlTypes.SimpleAccess;
					break;

				case "FBBlock":
					accessData.Item = ReadFbBlockData(reader);
					accessData.ItemBL = IdentXmlTypes.FBBlock;
					break;

				case "FCBlock":
					accessData.Item = ReadFcBlockData(reader);
					accessData.ItemBL = IdentXmlTypes.FCBlock;
					break;

				case "OBBlock":
					accessData.Item = ReadObBlockData(reader);
					accessData.ItemBL = IdentXmlTypes.OBBlock;
					break;

				case "AufDBBlock":
					accessData.Item = ReadAufDbBlockData(reader);
					accessData.ItemBL = IdentXmlTypes.AufDBBlock;
					break;

				case "DepDBBlock":
					accessData.Item = ReadDepDbBlockData(reader);
					accessData.ItemBL = IdentXmlTypes.DepDBBlock;
					break;

				case "DataTypeBlock":
					accessData.Item = ReadDataTypeBlockData(reader);
					accessData.ItemBL = IdentXmlTypes.DataTypeBlock;
					break;

				case "CBBlock":
					accessData.Item = ReadCbBlockData(reader);
					accessData.ItemBL = IdentXmlTypes.CBBlock;
					break;

                case "MTHBlock":
                    accessData.Item = ReadMthBlockData(reader);
                    accessData.ItemBL = IdentXmlTypes.MTHBlock;
                    break;
			}

            reader.Read(); // Move to BlockInterfaceInfo's ClosingTag Access
            return accessData;
		}

	    /// <summary>
	    /// The three offsets are required; uint.Parse throws on a missing or negative value. The
	    /// storage attributes and AccessObjects are then filled into the same object.
	    /// </summary>
	    MultiInstAccessXmlType ReadMultiInstAccessData(XmlReader reader)
	    {
            var multiInstAccessData = new MultiInstAccessXmlType();
            multiInstAccessData.ClassicAbsOffset = uint.Parse(reader["ClassicAbsOffset"]);
            multiInstAccessData.RetainAbsOffset = uint.Parse(reader["RetainAbsOffset"]);
            multiInstAccessData.VolatileAbsOffset = uint.Parse(reader["VolatileAbsOffset"]);
            ReadWelratorStorageData(reader, multiInstAccessData);
	        return multiInstAccessData;
	    }

	    /// <summary>
	    /// Adds UDTName, which may be null, before the simple-access attributes and storage data.
	    /// </summary>
	    StructuredTagAccessXmlType ReadStructuredTagAccessData(XmlReader reader)
        {
            var structuredTagAccessXmlType = new StructuredTagAccessXmlType();
            structuredTagAccessXmlType.UDTName = reader["UDTName"];
            ReadSimpleAccessData(reader, structuredTagAccessXmlType);
            return structuredTagAccessXmlType;
		}

        SimpleAccessXmlType ReadSimpleAccessData(XmlReader reader)
        {
            var simpleAccessData = new SimpleAccessXmlType();
            return ReadSimpleAccessData(reader, simpleAccessData);
        }

        /// <summary>
        /// Range is required and matched case-sensitively. SimpleAccessModifier defaults to
        /// BitAccess when it is empty or equals "BitAccess" in any case; other text goes through
        /// IdentXmlReaderUtils.
        /// </summary>
        SimpleAccessXmlType ReadSimpleAccessData(XmlReader reader, SimpleAccessXmlType simpleAccessData)
        {
            simpleAccessData.Range = (OperandRange)System.Enum.Parse(typeof(OperandRange), reader["Range"]);
            var simpleAccessModifierString = reader["SimpleAccessModifier"];
            simpleAccessData.SimpleAccessModifier = String.IsNullOrEmpty(simpleAccessModifierString)
                                                    || simpleAccessModifierString.Equals("BitAccess",StringComparison.InvariantCultureIgnoreCase)
                                                  ? SimpleAccessModifier.BitAccess
                                                  : IdentXmlReaderUtils.SimpleAccessModifierFromXmlValue(simpleAccessModifierString);
            ReadWelratorStorageData(reader, simpleAccessData);
            return simpleAccessData;
        }

        IndirectDbAccessXmlType ReadIndirectDbAccessData(XmlReader reader)
		{
            var identData = new IndirectDbAccessXmlType();
		    ReadWelratorStorageData(reader, identData);
            return identData;
		}

		DataTypeAccessXmlType ReadDataTypeAccessData(XmlReader reader)
		{
			var identData = new DataTypeAccessXmlType();
		    ReadWelratorStorageData(reader, identData);
            return identData;
		}

		InterfaceAccessXmlType ReadInterfaceAccessData(XmlReader reader)
		{
			var identData = new InterfaceAccessXmlType();
            ReadWelratorStorageData(reader, identData);
            return identData;
        }

		/// <summary>
		/// DbNumber must fit into 16 bits (0 to 65535), otherwise UInt16.Parse throws
		/// OverflowException. AccessedArea is matched case-insensitively, and both stay at their
		/// defaults when absent.
		/// </summary>
		GlobalAccessXmlType ReadGlobalAccessData(XmlReader reader)
		{
			var globalAccessData = new GlobalAccessXmlType();

			if (!String.IsNullOrEmpty(reader["DbNumber"]))
			{
				globalAccessData.DbNumber = UInt16.Parse(reader["DbNumber"]);
			}

            if(!String.IsNullOrEmpty(reader["AccessedArea"]))
            {
                globalAccessData.AccessedArea = (ParameterArea)System.Enum.Parse(typeof(ParameterArea), reader["AccessedArea"], true);
            }
            
            ReadWelratorStorageData(reader, globalAccessData);

			return globalAccessData;
		}

        SimaticStorageXmlType ReadWelratorStorageData(XmlReader reader)
        {
            var welratorStorageData = new SimaticStorageXmlType();
            return ReadWelratorStorageData(reader, welratorStorageData);
        }
        /// <summary>
        /// Reads the type triple and offsets from the current element's attributes, then
        /// ReadAccessObjects consumes its children. The attribute reads must come first because the
        /// children walk moves the reader off this element.
        /// </summary>
        SimaticStorageXmlType ReadWelratorStorageData(XmlReader reader, SimaticStorageXmlType welratorStorageData)
        {
            var type = TypeClass.UNDEFINED;
            String typeName = null;
            uint rId = 0;
            if (!String.IsNullOrEmpty(reader["Type"]))
            {
                // Type is parsed case-sensitively. Without it the type class stays UNDEFINED, the
                // name null and the RId 0 when the ImType is built.
                type = (TypeClass)System.Enum.Parse(typeof(TypeClass), reader["Type"]);
            }

            if (!String.IsNullOrEmpty(reader["TypeName"]))
            {
                typeName = reader["TypeName"];
            }

            if (!String.IsNullOrEmpty(reader["RId"]))
            {
                // Parsed as Int32 and then cast, so "-1" becomes 4294967295, while values above
                // Int32.MaxValue throw OverflowException.
                rId = (uint)Int32.Parse(reader["RId"]);
            }

            welratorStorageData.ImType = ImTypeFactory.CreateImTypeSpecific(type, typeName, rId);

            if (!String.IsNullOrEmpty(reader["AbsOffset"]))
            {
                welratorStorageData.AbsOffset = UInt32.Parse(reader["AbsOffset"]);
            }

            if (!String.IsNullOrEmpty(reader["AccessModifier"]))
            {
                welratorStorageData.AccessModifier = (AccessModifier)System.Enum.Parse(typeof(AccessModifier), reader["AccessModifier"]);
            }
            
            welratorStorageData.AccessObjects = ReadAccessObjects(reader);
            return welratorStorageData;
        }

        /// <summary>
        /// Reads at least one node, then collects each AccessObject start element until the closing
        /// tag of one of the listed containers or of Access. A container name not in the list, or a
        /// self-closing container, runs on to the closing Access tag.
        /// </summary>
        internal List<AccessObjectXmlType> ReadAccessObjects(XmlReader reader)
        {
            var accessObjects = new List<AccessObjectXmlType>();
            do
            {
                reader.Read();
                // AccessObject end tags are skipped here; ReadAccessObject has already consumed
                // the content before them.
                if (reader.Name == "AccessObject" && reader.NodeType != XmlNodeType.EndElement)
                    accessObjects.Add(ReadAccessObject(reader));
            } while (!(
                (reader.Name == "WelratorStorage" || 
                reader.Name == "GlobalAccess" || 
                reader.Name == "StructuredTagAccess" || 
                reader.Name == "InterfaceAccess" || 
                reader.Name == "DataTypeAccess" ||
                reader.Name == "MultiInstanceAccess" ||
                reader.Name == "Access") &&
                reader.NodeType == XmlNodeType.EndElement));
            return accessObjects;
        }

        /// <summary>
        /// Reads one AccessObject: its name, its types, optional dereference flags and its index
        /// expressions in document order. It returns with the reader on the AccessObject end tag,
        /// or still on the element itself when it is self-closing.
        /// </summary>
        protected AccessObjectXmlType ReadAccessObject(XmlReader reader)
		{
			var accessObject = new AccessObjectXmlType();
			// XmlConvert.DecodeName reverses _xHHHH_ escapes, so names that were escaped to be
			// valid XML come back with their original characters.
			accessObject.Name = XmlConvert.DecodeName(reader["Name"]);

            var type = OperandTypeParser.ParseOperandType(reader["Type"]) ?? s_UnknownOperandType;
            var arrayType = OperandTypeParser.ParseOperandType(reader["ArrayType"]) ?? s_UnknownOperandType;

            accessObject.ImType = ImTypeFactory.CreateImTypeFromOperandType(type);
            accessObject.ImArrayType = ImTypeFactory.CreateArrayImTypeFromOperandType(arrayType);
            accessObject.DerefFlagsValue = 0;
            
            var derefFlagsString = reader["DerefFlags"];
			// Missing or unparsable DerefFlags leave the value at 0 rather than failing the read.
			if (!string.IsNullOrEmpty(derefFlagsString))
			{
				DerefFlags derefFlags = 0;
				if(System.Enum.TryParse(derefFlagsString, true, out derefFlags))
				{
					accessObject.DerefFlagsValue = derefFlags;
				}
			}

            List<IdentXmlType> indexIdents = new List<IdentXmlType>();

		    // A self-closing AccessObject meets the exit condition at once, so no child nodes are
		    // consumed.
		    while (!(reader.Name == "AccessObject" && (reader.NodeType == XmlNodeType.EndElement || reader.IsEmptyElement)))
		    {
		        reader.Read();

                IdentXmlType ident;

                // A nested Ident becomes one index. ReadIdentData leaves its closing Ident tag
                // unread, and the next pass skips it through the else branch.
                if (reader.Name == "Ident" && reader.NodeType != XmlNodeType.EndElement)
                {
                    ident = ReadIdentData(reader);
                }
                else if (reader.Name == "Index" && reader.NodeType != XmlNodeType.EndElement)
                {
                    //convert it to constant operand a constant ident.
                    reader.Read();
                    // After reading the text, the reader sits on the Index end tag, which the next
                    // pass moves past.
                    int constIndex = reader.ReadContentAsInt();

                    IInitInfo initInfo = m_ParseConstants.CreateInitInfo();
                    // A literal index becomes a DINT constant ident. For example, <Index>3</Index>
                    // gives DintVal 3, ValueString "3" and the scope Constant, so literal and
                    // computed indexes end up in one IndexIdents list.
                    initInfo.DataType = TypeClass.DINT;
                    initInfo.DintVal = constIndex;
                    initInfo.ConstantFormat = Format.UncheckedBinary;

                    ConstantXmlType constant = new ConstantXmlType();
                    constant.Format = initInfo.ConstantFormat;
                    constant.FormatFlags = initInfo.ConstantFormatFlags;
                    constant.ImType = ImTypeFactory.CreateImTypeSpecific(initInfo.DataType, initInfo.DataType.ToString(), 0);
                    constant.Value = initInfo;
                    constant.ValueString = constIndex.ToString();

                    AccessXmlType accessdata = new AccessXmlType();
                    accessdata.Item = constant;
                    accessdata.ItemBL = IdentXmlTypes.Constant;

                    ident = new IdentXmlType();
                    ident.Scope = OperandScope.Constant;
                    ident.CFTagsFormat = true;
                    ident.Access = accessdata;
                }
                else
                {
                    // Any other node, including end tags and unrelated elements, is stepped over
                    // without adding an index.
                    continue;
                }

                indexIdents.Add(ident);
                
		    }

		    accessObject.IndexIdents = indexIdents;
			
			return accessObject;
		}

        /// <summary>
        /// FB and CB blocks add InterfaceModifiedTS to the code block data; FC, MTH and OB read
        /// only the shared code block attributes. All timestamps are required and read as UTC.
        /// </summary>
        protected FBBlockXmlType ReadFbBlockData(XmlReader reader)
		{
		    var identData = new FBBlockXmlType();
			ReadCodeBlockOperandData(reader, identData);
			identData.InterfaceModifiedTS = XmlConvert.ToDateTime(reader["InterfaceModifiedTS"], XmlDateTimeSerializationMode.Utc);
			return identData;
		}

		/// <summary>
		/// TypeObjectId and VersionId are required; new Guid throws when either is missing or
		/// malformed.
		/// </summary>
		protected FBTBlockXmlType ReadFbtBlockData(XmlReader reader)
		{
            var identData = new FBTBlockXmlType();
			ReadTypeOperandData(reader, identData);
			identData.TypeObjectId = new Guid(reader["TypeObjectId"]);
			identData.VersionId = new Guid(reader["VersionId"]);
			return identData;
		}

		protected FCBlockXmlType ReadFcBlockData(XmlReader reader)
		{
		    var identData = new FCBlockXmlType();
			ReadCodeBlockOperandData(reader, identData);
			return identData;
		}

		protected CBBlockXmlType ReadCbBlockData(XmlReader reader)
		{
		    var identData = new CBBlockXmlType();
			ReadCodeBlockOperandData(reader, identData);
			identData.InterfaceModifiedTS = XmlConvert.ToDateTime(reader["InterfaceModifiedTS"], XmlDateTimeSerializationMode.Utc);
			return identData;
		}

		protected MTHBlockXmlType ReadMthBlockData(XmlReader reader)
		{
		    var identData = new MTHBlockXmlType();
			ReadCodeBlockOperandData(reader, identData);
			return identData;
		}

		protected OBBlockXmlType ReadObBlockData(XmlReader reader)
		{
            var identData = new OBBlockXmlType();
			ReadCodeBlockOperandData(reader, identData);
			return identData;
		}

		/// <summary>
		/// Reads the type operand attributes first, then the required ParameterModifiedTS, all from
		/// the current element without moving the reader.
		/// </summary>
		protected void ReadCodeBlockOperandData(XmlReader reader, CodeBlockOperandXmlType codeBlockOperandXmlType)
		{
			ReadTypeOperandData(reader, codeBlockOperandXmlType);
			codeBlockOperandXmlType.ParameterModifiedTS = XmlConvert.ToDateTime(reader["ParameterModifiedTS"], XmlDateTimeSerializationMode.Utc);
		}

		protected AufDBBlockXmlType ReadAufDbBlockData(XmlReader reader)
		{
            var identData = new AufDBBlockXmlType();
			ReadDBBlockData(reader, identData);
			return identData;
		}

		protected DepDBBlockXmlType ReadDepDbBlockData(XmlReader reader)
		{
		    var identData = new DepDBBlockXmlType();
			ReadDBBlockData(reader, identData);
			return identData;
		}

		/// <summary>
		/// Shared by both DB block kinds: the type operand attributes plus a required
		/// InterfaceModifiedTS.
		/// </summary>
		protected void ReadDBBlockData(XmlReader reader, DBBlockXmlType dbBlockXmlType)
		{
			ReadTypeOperandData(reader, dbBlockXmlType);
			dbBlockXmlType.InterfaceModifiedTS = XmlConvert.ToDateTime(reader["InterfaceModifiedTS"], XmlDateTimeSerializationMode.Utc);
		}

		/// <summary>
		/// Beyond the type operand data, requires InterfaceModifiedTS, both GUIDs and TypeRId, any
		/// of which throws when absent.
		/// </summary>
		protected DataTypeBlockXmlType ReadDataTypeBlockData(XmlReader reader)
		{
		    var identData = new DataTypeBlockXmlType();
			ReadTypeOperandData(reader, identData);
			identData.InterfaceModifiedTS = XmlConvert.ToDateTime(reader["InterfaceModifiedTS"], XmlDateTimeSerializationMode.Utc);
			identData.TypeObjectId = new Guid(reader["TypeObjectId"]);
			identData.VersionId = new Guid(reader["VersionId"]);
			identData.TypeRId = Int32.Parse(reader["TypeRId"]);
			return identData;
		}

		/// <summary>
		/// BlockNumber and StructureModifiedTS are required. Type, TypeName and RId are optional
		/// and are written both to the XML object and to the locals that build ImType, so both
		/// reflect the same values.
		/// </summary>
		protected void ReadTypeOperandData(XmlReader reader, TypeOperandXmlType typeOperandXmlType)
		{
			typeOperandXmlType.BlockNumber = Int32.Parse(reader["BlockNumber"]);

			if (!String.IsNullOrEmpty(reader["BlockType"]))
			{
				typeOperandXmlType.BlockType = (BlockClass)System.Enum.Parse(typeof(BlockClass), reader["BlockType"]);
			}

            TypeClass type = TypeClass.UNDEFINED;
            String typeName = null;
            uint rId = 0;
			if (!String.IsNullOrEmpty(reader["Type"]))
			{
				typeOperandXmlType.Type = (TypeClass) System.Enum.Parse(typeof (TypeClass), reader["Type"]);
				type = (TypeClass)System.Enum.Parse(typeof(TypeClass), reader["Type"]);
			}

			if (!String.IsNullOrEmpty(reader["TypeName"]))
			{
				typeOperandXmlType.TypeName = reader["TypeName"];
                typeName = reader["TypeName"];
			}

			if (!String.IsNullOrEmpty(reader["RId"]))
			{
				typeOperandXmlType.RId = (uint) int.Parse(reader["RId"]);
                rId = (uint)Int32.Parse(reader["RId"]);
			}

            typeOperandXmlType.ImType = ImTypeFactory.CreateImTypeSpecific(type, typeName, rId);
            
			if (!String.IsNullOrEmpty(reader["TrackingGuid"]))
			{
				typeOperandXmlType.TrackingGuid = new Guid(reader["TrackingGuid"]);
			}

			typeOperandXmlType.StructureModifiedTS = XmlConvert.ToDateTime(reader["StructureModifiedTS"], XmlDateTimeSerializationMode.Utc);
		}

		/// <summary>
		/// RId defaults to 0. The ImType is built from the data type decoded by GetInitInfofromXml,
		/// so Type must be valid for the type to be right.
		/// </summary>
		protected ConstantXmlType ReadConstantData(XmlReader reader)
		{
            var constantXmlType = new ConstantXmlType();
		    uint rId = 0;
			if (!String.IsNullOrEmpty(reader["RId"]))
			{
				 rId = (uint)Int32.Parse(reader["RId"]);
			}

			constantXmlType.Value = GetInitInfofromXml(reader, m_ParseConstants);
			constantXmlType.Format = constantXmlType.Value.ConstantFormat;
            // TypeName is passed as read, which may be null when the attribute is absent.
            constantXmlType.ImType = ImTypeFactory.CreateImTypeSpecific(constantXmlType.Value.DataType, reader["TypeName"], rId);
		    constantXmlType.FormatFlags = constantXmlType.Value.ConstantFormatFlags;
			constantXmlType.ValueString = reader["ValueString"];

			return constantXmlType;
		}

		protected AlarmXmlType ReadAlarmData(XmlReader reader)
		{
            var alarmData = new AlarmXmlType
				                {
									BlockParameterInfoName = reader["BlockParameterInfoName"]
				                };
		    // ReadToFollowing jumps to the next Ident element anywhere after the current position,
		    // not only among direct children.
		    reader.ReadToFollowing("Ident");
			alarmData.Ident = ReadIdentData(reader);
            return alarmData;
		}

		protected AddressXmlType ReadAddressData(XmlReader reader)
		{
		    var addressData = new AddressXmlType();
            // Address is expected to hold either an Ident or nothing relevant; only the first
            // inner node decides which.
            reader.Read(); //move to inner tag
            // Compared case-insensitively, unlike the element name checks elsewhere in this
            // reader.
            if (!reader.Name.Equals("Ident", StringComparison.InvariantCultureIgnoreCase))
            {
                addressData.Ident = null;
                reader.Read(); //move to end <address>
                reader.Read(); //move to inner tag
            }
            else
            {
                addressData.Ident = ReadIdentData(reader);    
            }
			
            return addressData;
		}

        DirectTypeXmlType ReadDirectType(XmlReader reader)
        {
            return new DirectTypeXmlType {TypeRId = UInt32.Parse(reader["TypeRId"])};
        }

        ReferenceOperandXmlType ReadReferenceOperand(XmlReader reader)
        {
            var referenceOperand = new ReferenceOperandXmlType();
            string splType = reader["SplType"];
            // The SplType attribute text is wrapped with the "SPLT" key and deserialized through
            // the serializer built in the constructor.
            var imTypeData = new ImTypeSerializerData("SPLT", splType);
            referenceOperand.SplType = m_ImTypeStringSerializer.Deserialize(imTypeData);
            
            reader.Read();
            if (reader.IsStartElement() && reader.Name == "ReferencedIdent")
                referenceOperand.ReferencedIdent = ReadIdentData(reader);

            return referenceOperand;
        }

        /// <summary>
        /// VersionId and BlockNumber are required. BlockType falls back to FC when it is absent or
        /// unparsable, and it is matched case-insensitively.
        /// </summary>
        MigrationInstructionXmlType ReadMigrationInstructionData(XmlReader reader)
		{
			var instructionData = new MigrationInstructionXmlType
			{
				VersionId = new Guid(reader["VersionId"]),
				BlockNumber = Int32.Parse(reader["BlockNumber"]),
				BlockType = BlockClass.FC,
                OriginPartName = reader["MigrationOrigPartName"]
			};

			BlockClass blockclass;
			if (System.Enum.TryParse(reader["BlockType"], true, out blockclass))
			{
				instructionData.BlockType = blockclass;
			}
			return instructionData;
		}

		ExpressionXmlType ReadExpressionData(XmlReader reader)
		{
			var expressionData = new ExpressionXmlType();

			// BRIVOBEX_UId is required; ConstantValue is kept only when it parses as an Int32.
			expressionData.BRIVOBEX_UId = Int32.Parse(reader["BRIVOBEX_UId"]);

			int constNum;
			if (Int32.TryParse(reader["ConstantValue"], out constNum))
			{
				expressionData.ConstantValue = constNum;
			}

			TypeClass type = TypeClass.UNDEFINED; ;
			String typeName = null;
			uint rId = 0;
            // Each missing part of the type triple takes the matching part of the undefined type,
            // so an Expression with no type attributes gets exactly that type.
            IImType undefImType = ImTypeFactory.CreateUndefType();

			string typeString = reader["Type"];
			type = (String.IsNullOrEmpty(typeString))
							? undefImType.TypeClass
							: (TypeClass)System.Enum.Parse(typeof(TypeClass), typeString);

			typeString = reader["TypeName"];
			typeName = (String.IsNullOrEmpty(typeString)) ? undefImType.Name : typeString;

			typeString = reader["RId"];
			// The undefined type's Rid goes through int and back to uint, so a value that fits
			// into Int32 comes back unchanged.
			rId = (uint) ((String.IsNullOrEmpty(typeString)) ? (int) undefImType.Rid : Int32.Parse(typeString));

            expressionData.ImType = ImTypeFactory.CreateImTypeSpecific(type, typeName, rId);
			return expressionData;
		}

		/// <summary>
		/// Reads the timestamps and optional BlockType and CreationId, then copies the whole
		/// element as text. The text is parsed twice: once for its Ident and once for every
		/// Parameter element in it.
		/// </summary>
		protected BlockInterfaceInfoXmlType ReadBlockInterfaceInfoData(XmlReader reader)
		{
			var paramInfo = new BlockInterfaceInfoXmlType
			{
				ParameterModifiedTS = XmlConvert.ToDateTime(reader["ParameterModifiedTS"], XmlDateTimeSerializationMode.Utc),
				StructureModifiedTS = XmlConvert.ToDateTime(reader["StructureModifiedTS"], XmlDateTimeSerializationMode.Utc),
				BlockType = 0,
				CreationId = 0
			};

			BlockClass blockType;
			if (System.Enum.TryParse(reader["BlockType"], true, out blockType))
			{
				paramInfo.BlockType = blockType;
			}

			if (!String.IsNullOrEmpty(reader["CreationId"]))
			{
				paramInfo.CreationId = Int64.Parse(reader["CreationId"]);
			}

			// ReadOuterXml returns the element with its subtree and moves the reader past it, so
			// ReadAccess's final Read starts from the node after BlockInterfaceInfo.
			string identString = reader.ReadOuterXml();
			// Uses this instance's stored settings, so the parameter scan is validated the same
			// way only if ReadIdentData(string) ran on this instance first.
			var identReader = XmlReader.Create(new StringReader(identString), XmlReaderSetting);

            // A separate instance stores its own settings in its own XmlReaderSetting, leaving the
            // settings used by identReader on this instance untouched.
            var identReaderLocal = new IdentXmlReaderV14(m_ParseConstants, ExectutedInCreateSysLibMode, m_TypeFactory);
            paramInfo.Ident = identReaderLocal.ReadIdentData(identString);
			
			var parameter = new List<ParameterXmlType>();
			// Collects every Parameter start element at any depth of the copied subtree, in
			// document order.
			while (identReader.Read())
			{
				if (identReader.Name != "Parameter" || identReader.NodeType == XmlNodeType.EndElement)
					continue;

				ParameterXmlType param = ReadParameter(identReader);
				parameter.Add(param);
			}

			paramInfo.Parameter = parameter;
			
			return paramInfo;
		}

		/// <summary>
		/// Name, Section, Type and InterfaceFlags are required and parsed case-sensitively;
		/// Enum.Parse also accepts comma-separated flag names for InterfaceFlags. Area is optional
		/// and matched case-insensitively.
		/// </summary>
		ParameterXmlType ReadParameter(XmlReader reader)
		{
			var param = new ParameterXmlType();
			param.Name = XmlConvert.DecodeName(reader["Name"]);
			param.Section = (Section)System.Enum.Parse(typeof(Section), reader["Section"]);
			if(!String.IsNullOrEmpty(reader["Area"]))
			{
				param.Area = (ParameterArea)System.Enum.Parse(typeof(ParameterArea), reader["Area"], true);
			}

			var paramType = (TypeClass)System.Enum.Parse(typeof(TypeClass), reader["Type"]);
			param.ImType = ImTypeFactory.CreateImTypeFromOperandType(paramType);
			param.InterfaceFlags = (InterfaceFlags)System.Enum.Parse(typeof(InterfaceFlags), reader["InterfaceFlags"]);

			return param;
		}

		/// <summary>
		/// Name may be absent, but Scope is required and Enum.Parse throws without it. The other
		/// attributes have defaults: RefId 0, Version 0.0.0, IdentState Actual and Failsafe false.
		/// </summary>
		protected void ReadIdentAttributes(IdentXmlType identData, XmlReader reader)
		{
			identData.Name = XmlConvert.DecodeName(reader["Name"]);
			identData.Scope = (OperandScope)System.Enum.Parse(typeof(OperandScope), reader["Scope"]);

		    int refId;
		    int.TryParse(reader["RefId"], out refId);
		    identData.RefId = refId;
			
			identData.Version = new Version(reader["Version"] ?? "0.0.0");

		    var identState = reader["IdentState"];
		    identData.IdentState = String.IsNullOrEmpty(identState)
		                               ? IdentStates.Actual
		                               : (IdentStates) System.Enum.Parse(typeof (IdentStates), identState);

		    var failsafeString = reader["FailSafe"];
		    // Boolean.Parse accepts only "true" or "false" in any case, so any other non-empty
		    // text throws.
		    identData.Failsafe = !String.IsNullOrEmpty(failsafeString) && Boolean.Parse(failsafeString);
		}

        /// <summary>
        /// Always sets the combined path, even when the file is missing, and returns whether it
        /// exists at call time.
        /// </summary>
        private bool GetXsdFilePath(out string xsdFilePath)
		{
			xsdFilePath = Path.Combine(m_PERootDir, s_RelativeXsdPathV14);

			if (File.Exists(xsdFilePath))
				return true;

		    return false;
		}

        /// <summary>
        /// Wraps the validation exception in an IdentManagerException, so one validation event
        /// stops the read.
        /// </summary>
        public void XmlValidationErrorHandler(object sender, ValidationEventArgs e)
        {
            throw new IdentManagerException("Ident XML validation failed", e.Exception);
        }
	}
}
