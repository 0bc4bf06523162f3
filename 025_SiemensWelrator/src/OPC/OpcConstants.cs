/*
 * Gathers the names, namespace strings and numeric identifiers for OPC UA node-set and binary
 * type-dictionary XML. Nested classes group them by topic: binary-schema element and attribute
 * names, method and array attribute names, namespace strings and indexes, standard OPC UA ids, and
 * vendor node prefixes and ids. OpcNamespaces.Export is the only member with behaviour; it writes
 * the NamespaceUris list, whose order must match the NamespaceIndex values. The remaining enums
 * name node kinds, export states and access levels.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using Siemens.Welrator.Common;

namespace Siemens.Welrator.OPC
{
    internal static class OpcConstants
    {


        /// <summary>
        /// Names of the elements and attributes of an OPC UA binary type dictionary, together with
        /// the XML prefixes and namespace strings it declares.
        /// </summary>
        internal static class OpcBinarySchema
        {
            /// <summary>
            /// Element names: the dictionary root, its Import entries, structured types and their
            /// fields.
            /// </summary>
            internal const string nodeTextTypeDictionary = "TypeDictionary";
            internal const string nodeTextImport = "Import";
            internal const string nodeTextStructuredType = "StructuredType";
            internal const string nodeTextField = "Field";

            /// <summary>
            /// Attribute names on those elements: a field's Name and TypeName, a structure's
            /// BaseType, and LengthField.
            /// </summary>
            internal const string attributeName = "Name";
            internal const string attributeTypeName = "TypeName";
            internal const string attributeBaseType = "BaseType";
            /// <summary>
            /// Named for array length, this constant holds the LengthField attribute name, which
            /// names the field that carries an array's length.
            /// </summary>
            internal const string attributeArrayLength = "LengthField";
            /// <summary>
            /// Holds the same string as url_tns and OpcNamespaces.Namespace_Siemens_Uri; the three
            /// are separate constants, so a change must be made in each.
            /// </summary>
            internal const string targetNamespace = "http://www.siemens.com/simatic-s7-opcua";
            internal const string textExtensionObject = "ExtensionObject";
            /// <summary>
            /// DefaultByteOrder is an attribute name, and LittleEndian is a value for it.
            /// </summary>
            internal const string textDefaultByteOrder = "DefaultByteOrder";
            internal const string textLittleEndian = "LittleEndian";

            /// <summary>
            /// Attribute names for the dictionary's TargetNamespace and for an Import's Namespace
            /// and Location.
            /// </summary>
            internal const string textTargetNamespace = "TargetNamespace";
            internal const string textNamespace = "Namespace";
            internal const string textLocation = "Location";

            internal const string bsdBinarySchemaLocation = "Opc.Ua.BinarySchema.bsd";

            /// <summary>
            /// Each prefix pairs with the url_ constant of the same suffix, for example text_xsi
            /// with url_xsi.
            /// </summary>
            internal const string text_xsi = "xsi";
            internal const string text_opc = "opc";
            internal const string text_ua = "ua";
            internal const string text_tns = "tns";

            internal const string url_xsi = "http://www.w3.org/2001/XMLSchema-instance";
            internal const string url_opc = "http://opcfoundation.org/BinarySchema/";
            internal const string url_ua = "http://opcfoundation.org/UA/";
            internal const string url_tns = "http://www.siemens.com/simatic-s7-opcua";

            /// <summary>
            /// These are implicit string-to-XNamespace conversions of the url_ constants, so
            /// callers can build qualified names as namespace plus local name, for example opc +
            /// nodeTextField.
            /// </summary>
            internal static XNamespace xsi = (XNamespace)url_xsi;
            internal static XNamespace opc = (XNamespace)url_opc;
            internal static XNamespace ua = (XNamespace)url_ua;
            internal static XNamespace tns = (XNamespace)url_tns;
        }

        /// <summary>
        /// Names for method nodes and their argument lists; unlike the other groups these are
        /// static fields, not const, so they can't serve as switch cases or attribute arguments.
        /// </summary>
        internal static class OpcMethods
        {
            internal static string Method = "Method";
            internal static string MethodDeclarationId = "MethodDeclarationId";
            internal static string InputArguments = "InputArguments";
            internal static string OutputArguments = "OutputArguments";
        }


        internal static class OpcNamespaces
        {
            //W3
            public const string Namespace_GlobalW3_Schema_Uri = "http://www.w3.org/2001/XMLSchema";
            /// <summary>
            /// Holds the same string as OpcBinarySchema.url_xsi, as a separate constant.
            /// </summary>
            public const string Namespace_GlobalW3_SchemaInstance_Uri = "http://www.w3.org/2001/XMLSchema-instance";

            /// <summary>
            /// Index of each namespace in an exported node set; Undefined (-1) marks none. Export
            /// writes no entry for index 0, and its three Uri elements stand for indexes 1 to 3 in
            /// order.
            /// </summary>
            public enum NamespaceIndex : short
            {
                Undefined = -1,

                UA = 0,
                // The OPC UA namespace under its other names.
                Standard = UA,
                /// <summary>
                /// The three names share the value 0, so Enum.ToString on 0 may print any of them,
                /// and a switch can hold only one case for them.
                /// </summary>
                OpcUaSpecificationAndDiscoveryServer = UA,
                LocalServer = 1,
                UADI = 2,
                Siemens = 3,
            }


            public const string Namespace_UA_Uri = "http://opcfoundation.org/UA/";
            public const string Namespace_UA_Schema_Uri = "http://opcfoundation.org/UA/2011/03/UANodeSet.xsd";
            /// <summary>
            /// Each _Prefix constant is the XML prefix for the _Uri constant right after it with
            /// the same stem.
            /// </summary>
            public const string Namespace_UA_DataTypes_Prefix = "uax";
            public const string Namespace_UA_DataTypes_Uri = "http://opcfoundation.org/UA/2008/02/Types.xsd";
            public const string Namespace_UANodeSet_Prefix = "si";
            public const string Namespace_UANodeSet_Uri = "http://www.siemens.com/OPCUA/2017/SimaticNodeSetExtensions";
            
            public const string Namespace_UADI_Uri = "http://opcfoundation.org/UA/DI/";
            public const string Namespace_UADI_DataTypes_Prefix = "s2";
            public const string Namespace_UADI_DataTypes_Uri = "http://opcfoundation.org/UA/DI/Types.xsd";

            public const string Namespace_Siemens_Uri = "http://www.siemens.com/simatic-s7-opcua";
            public const string Namespace_Siemens_DataTypes_Prefix = "s1";
            public const string Namespace_Siemens_DataTypes_Uri = "http://www.siemens.com/simatic-s7-opcua/Types.xsd";

            /// <summary>
            /// Writes a NamespaceUris element with three Uri children in index order: the local
            /// server URI as 1, the DI namespace as 2, then the vendor namespace as 3. A node's
            /// namespace index n refers to the n-th entry, so reordering these writes or
            /// NamespaceIndex breaks the mapping. The method opens and closes only its own element,
            /// which leaves the writer where it was.
            /// </summary>
            public static void Export(XmlWriter xmlWriter)
            {
                xmlWriter.WriteStartElement("NamespaceUris");

                xmlWriter.WriteElementString("Uri", OpcUAKnownNodes.LocalServerURI);
                xmlWriter.WriteElementString("Uri", Namespace_UADI_Uri);
                xmlWriter.WriteElementString("Uri", Namespace_Siemens_Uri);

                xmlWriter.WriteEndElement();
            }
        }

        internal static class OpcArray
        {
            internal const int DefaultValueRank = -1;                // Not an array
            internal const int OneDimArrayValueRank = 1;             // 1-dim array
            /// <summary>
            /// Attribute names for an array's rank and its dimension list.
            /// </summary>
            internal const string ValueRank = "ValueRank";
            internal const string Dimensions = "ArrayDimensions";
        }

        /// <summary>
        /// Member names equal nodeTextStructuredType and nodeTextField, so ToString gives the
        /// element name.
        /// </summary>
        internal enum BinarySchemaNodeTypes
        {
            StructuredType,
            Field
        }

        /// <summary>
        /// Values run from 0 to 4 in declaration order, so inserting a member shifts the values of
        /// the ones after it.
        /// </summary>
        internal enum ExportState : ushort
        {
            None,
            ToBeExported,
            AlreadyExported,
            // Not decided yet: no alias is written for such a node.
            Default,
            // Written at the end of the export unless something wrote it before (the PLC node).
            ToBeChecked
        }

        /// <summary>
        /// Same value as OpcArray.DefaultValueRank, but a separate constant.
        /// </summary>
        internal const int DefaultValueRank = -1;                   // Not an array
        /// <summary>
        /// These hold the OPC UA browse names of a data type's binary and XML encodings.
        /// </summary>
        internal const string DefaultBinary = "Default Binary";
        internal const string DefaultXML = "Default XML";
        /// <summary>
        /// 4096 bits equal 512 bytes.
        /// </summary>
        internal const int MaxDatatypeBitLengthForAtomicity = 4096;   // Data types excluding strings cannot be longer than 4096 bit

        /// <summary>
        /// The bits combine: ReadWrite is 0x0001 | 0x0002 = 0x0003, NonAtomicReadOnly is 0x0101,
        /// and NonAtomicReadWrite is 0x0101 | 0x0003 | 0x0200 = 0x0303, so every level above None
        /// includes ReadOnly. The low bits match OPC UA's read and write access bits; 0x0100 and
        /// 0x0200 match its non-atomic read and write bits.
        /// </summary>
        [Flags]
        internal enum VariableAccessLevel : ushort
        {
            None = 0x0000,
            ReadOnly = 0x0001,
            ReadWrite = ReadOnly | 0x0002,
            NonAtomicReadOnly = ReadOnly | 0x0100,
            NonAtomicReadWrite = NonAtomicReadOnly | ReadWrite | 0x0200
        }

        /// <summary>
        /// Member names equal the UANodeSet element names, so ToString gives the XML element name
        /// of each node kind or child element.
        /// </summary>
        internal enum OpcUANodeTypes
        {
            UAObject,
            UAObjectType,
            UAVariable,
            UADataType,
            UAVariableType,
            UAMethod,
            UAReferenceType,
            Definition,
            References,
            Reference,
            Value,
            Field,
        }

        /// <summary>
        /// Values equal UAStandard.Types.LocalizedText and ByteString, so a cast between the two
        /// enums keeps the type.
        /// </summary>
        public enum OpcConvertableTypes
        {
            LocalizedText = 21,
            ByteString = 15,
        }

        /// <summary>
        /// Numeric identifiers from the OPC UA base namespace (index 0) for data types, nodes and
        /// reference types.
        /// </summary>
        public static class UAStandard
        {
            /// <summary>
            /// Values are not in numeric order; for example String 12 follows DateTime 13.
            /// DefaultXML 7616 repeats Nodes.DefaultXml.
            /// </summary>
            public enum Types : int
            {
                Undefined = 0,

                // predefined builtin types
                Boolean = 1,
                SByte = 2,
                Byte = 3,
                Int16 = 4,
                UInt16 = 5,
                Int32 = 6,
                UInt32 = 7,
                Int64 = 8,
                UInt64 = 9,
                Float = 10,
                Double = 11,
                DateTime = 13,
                String = 12,
                ByteString = 15,
                Guid = 14,
                XmlElement = 16,
                NodeId = 17,
                ExpandedNodeId = 18,
                QualifiedName = 20,
                LocalizedText = 21,
                StatusCode = 19,
                Structure = 22,
                Number = 26,
                Integer = 27,
                UInteger = 28,
                Enumeration = 29,
                Image = 30,

                Argument = 296,
                ServerState = 852,
                DefaultXML = 7616,

                EnumValueType = 7594,
                Union = 12756,
            }

            /// <summary>
            /// The _DI members carry ids of the Device Integration model, which lives in its own
            /// namespace (NamespaceIndex.UADI), so equal numbers elsewhere, such as the vendor
            /// SimaticDeviceType 1002, are told apart only by namespace index.
            /// </summary>
            public enum Nodes : int
            {
                BaseDataType = 24,
                BaseObjectType = 58,
                FolderType = 61,
                BaseVariableType = 62,
                BaseDataVariableType = 63,
                PropertyType = 68,
                DataTypeDescriptionType = 69,
                DataTypeDictionaryType = 72,
                DataTypeEncodingType = 76,
                Mandatory = 78,
                Optional = 80,
                OptionalPlaceholder = 11508,
                Objects = 85,
                ObjectTypes = 88,
                VariableTypes = 89,
                DataTypes = 90,
                ReferenceTypes = 91,
                OPCBinary = 93,
                NamespaceUri = 107,
                DefaultXmlOfArgumentType = 297,
                Icon = 3067,

                // Device Integration model
                TopologyElementType_DI = 1001,
                DeviceType_DI = 1002,
                BlockType_DI = 1003,
                FunctionalGroupType_DI = 1005,

                ServerType_DI = 2004,

                DeviceSet_DI = 5001,
                MethodSet_DI = 5003,

                SerialNumber_DI = 6001,
                RevisionCounter_DI = 6002,
                Manufacturer_DI = 6003,
                Model_DI = 6004,
                DeviceManual_DI = 6005,
                DeviceRevision_DI = 6006,
                SoftwareRevision_DI = 6007,
                HardwareRevision_DI = 6008,

                DefaultXml = 7616,
            }

            /// <summary>
            /// Standard reference-type ids; the vendor References enum adds its own ids, 4002 to
            /// 4006.
            /// </summary>
            public enum References : int
            {
                Organizes = 35,
                HasModellingRule = 37,
                HasEncoding = 38,
                HasDescription = 39,
                HasTypeDefinition = 40,
                HasSubtype = 45,
                HasProperty = 46,
                HasComponent = 47,
            }
        }

        /// <summary>
        /// Vendor-specific names and ids: node-name prefixes, the union selector, type ids, node
        /// ids and reference ids.
        /// </summary>
        public static class SiemensStandard
        {
            // to identify prefix of each node in pre defined space
            public const string DataTypeNodePrefix = "DT_";
            public const string VariableTypeNodePrefix = "VT_";
            public const string ObjectTypeNodePrefix = "OT_";
            /// <summary>
            /// No prefix here starts another (V_ does not start VT_, O_ does not start OT_), so one
            /// StartsWith test picks exactly one kind.
            /// </summary>
            public const string VariablePrefix = "V_";
            public const string ObjectPrefix = "O_";
            public const string TypeEncodingNodePrefix = "TE_";
            public const string TypeDescriptionNodePrefix = "TD_";
            public const string MethodDeclarationNodePrefix = "M_";
            public const string UnionPrefix = "Union_";
            /// <summary>
            /// The selector type is given as the UDINT type name, which matches the member name
            /// Types.UDINT.
            /// </summary>
            public const string UnionSelectorName = "Selector";
            public const string UnionSelectorType = "UDINT";

            /// <summary>
            /// Apart from the four Welrator aliases, no two members share a value, so a numeric id
            /// maps back to one name.
            /// </summary>
            public enum Types : int
            {
                SimaticOperatingState = 3063,
                SimaticOperatingState_EnumValues = 6083,
                SimaticRedundancyMode = 3068,
                SimaticRedundancyMode_EnumValues = 6084,

                LINT = -8,
                DINT = -6,
                INT = -4,
                SINT = -2,
                ULINT = -9,
                UDINT = -7,
                UINT = -5,
                USINT = -3,
                LWORD = 3004,
                DWORD = 3003,
                WORD = 3002,
                BYTE = 3001,
                BOOL = -1,
                BBOOL = -100,
                REAL = -10,
                LREAL = -11,
                LTIME = 3007,
                TIME = 3006,
                S5TIME = 3005,
                LDT = -13,
                DT = 3011,
                DATE = 3008,
                LTOD = 3010,
                TOD = 3009,
                WSTRING = -12,
                STRING = 3014,
                WCHAR = 3013,
                CHAR = 3012,
                BLOCK_DB = 3019,
                BLOCK_FB = 3018,
                BLOCK_FC = 3017,
                BLOCK_SDB = 3020,
                COUNTER = 3016,
                TIMER = 3015,
                AOM_IDENT = 3026,
                EVENT_ANY = 3046,
                EVENT_ATT = 3047,
                EVENT_HWINT = 3048,
                AOM_AID = 3025,
                HW_ANY = 3024,
                HW_IOSYSTEM = 3035,
                HW_DPMASTER = 3044,
                HW_DEVICE = 3033,
                HW_DPSLAVE = 3045,
                HW_IO = 3034,
                HW_MODULE = 3037,
                HW_SUBMODULE = 3036,
                HW_HSC = 3040,
                HW_PWM = 3041,
                HW_PTO = 3042,
                HW_IEPORT = 3039,
                HW_INTERFACE = 3038,
                OB_ANY = 3027,
                OB_DELAY = 3049,
                OB_TOD = 3050,
                OB_CYCLIC = 3051,
                OB_ATT = 3052,
                OB_PCYCLE = 3053,
                OB_HWINT = 3054,
                OB_DIAG = 3055,
                OB_TIMEERROR = 3056,
                OB_STARTUP = 3057,
                CONN_ANY = 3030,
                CONN_PRG = 3059,
                CONN_OUC = 3060,
                CONN_R_ID = 3031,
                PORT = 3058,
                RTM = 3028,
                PIP = 3029,
                DB_ANY = 3032,
                DB_DYN = 3062,
                DB_WWW = 3061,

                ANY = 3065,
                POINTER = 3067,
                REMOTE = 3066,

                /// <summary>
                /// At -2500, -2499 and -2498 these lie below every other negative id; the lowest of
                /// the others is BBOOL at -100.
                /// </summary>
                UnSupported = -2500,
                UserDefined = -2499,
                UserDefined_VT = -2498,

                OPC_UA_LOCALIZEDTEXTENCODINGMASK = 99999, // Identify LocalizedText variable type
                OPC_UA_BYTESTRINGACTUALLENGTH = 99998, // Identify ByteString variable type

                // Enumeration Type
                OPC_UA_ENUMERATION = 99997,          //Identify enumeration type

                // Type of attribute in an Unit
                OPC_UA_EUINFORMATIONUNITID = 99996,  // Identify AttributeType UnitID
                OPC_UA_UNIONSWITCHFIELD = 99995,     // Identifies that a field is a union switch field
                OPC_UA_STRUCTUREFIELDSMASK = 99994,  // Identifies the structure fields bit mask

                OPC_UA_OPTIONSET = 99993,           //Identifies that a type has an OptionSet annotation
                
                /// <summary>
                /// Each Welrator alias below equals its Simatic member, so Enum.ToString on those
                /// values may print either name.
                /// </summary>
                SimaticStructures = 3400,
                SimaticStructuresType = 2400,
                SimaticSystemStructures = 3500,
                SimaticSystemStructuresType = 2500,
                // The structure types as the exporters name them.
                WelratorStructures = SimaticStructures,
                WelratorStructuresType = SimaticStructuresType,
                WelratorSystemStructures = SimaticSystemStructures,
                WelratorSystemStructuresType = SimaticSystemStructuresType,
            }

            /// <summary>
            /// The two state nodes take their values from Types and so follow any change there,
            /// while the _EnumValues members repeat 6083 and 6084 as literals.
            /// </summary>
            public enum Nodes
            {
                SimaticOperatingState = (int)Types.SimaticOperatingState,
                SimaticOperatingState_EnumValues = 6083,
                SimaticRedundancyMode = (int)Types.SimaticRedundancyMode,
                SimaticRedundancyMode_EnumValues = 6084,

                /// <summary>
                /// SimaticDeviceType 1002 and SimaticBlockType 1003 repeat the numbers of
                /// UAStandard.Nodes DeviceType_DI and BlockType_DI; only the namespace index
                /// written with them tells them apart.
                /// </summary>
                SimaticDeviceType = 1002,
                SimaticDeviceType_DataBlocksGlobal = 5063,
                SimaticDeviceType_DataBlocksInstance = 5064,
                SimaticDeviceType_Counters = 5062,
                SimaticDeviceType_Timers = 5061,
                SimaticDeviceType_Inputs = 5059,
                SimaticDeviceType_Memory = 5065,
                SimaticDeviceType_Outputs = 5060,
                SimaticDeviceType_EngineeringRevision = 6070,
                SimaticDeviceType_OperatingMode = 6071,
                SimaticDeviceType_OrderNumber = 6072,
                SimaticDeviceType_RedundancyMode = 6073,
                // Virtual nodes are always less than zero
                PLC = -1001,
                DeviceManual = -1002,
                DeviceRevision = -1003,
                EngineeringRevision = -1004,
                HardwareRevision = -1005,
                Manufacturer = -1007,
                Model = -1008,
                OperatingMode = -1009,
                OrderNumber = -1010,
                RevisionCounter = -1011,
                SerialNumber = -1012,
                SoftwareRevision = -1013,
                Counters = -1014,
                DataBlocksGlobal = -1015,
                DataBlocksInstance = -1016,
                Inputs = -1017,
                Memory = -1018,
                Outputs = -10019,
                Timers = -1020,

                SimaticBlockType = 1003,
                SimaticBlockType_Constants = 5068,
                SimaticBlockType_Inputs = 5079,
                SimaticBlockType_InOuts = 5067,
                SimaticBlockType_Outputs = 5026,
                SimaticBlockType_Static = 5066,
                SimaticBlockType_Base = 5002,

           
                /// <summary>
                /// 6001 and 6002 are also the numbers of UAStandard.Nodes SerialNumber_DI and
                /// RevisionCounter_DI; only the namespace index tells them apart.
                /// </summary>
                OPC_DataTypeDictionary = 6001,
                OPC_NamespaceUri = 6002,
            }

            /// <summary>
            /// Vendor reference-type ids, kept apart from the standard ones in
            /// UAStandard.References.
            /// </summary>
            public enum References
            {
                HasInOutVar = 4002,
                HasInputVar = 4003,
                HasOutputVar = 4004,
                HasLocalVar = 4005,
                HasBaseObject = 4006,
            }
        }
    }
}
