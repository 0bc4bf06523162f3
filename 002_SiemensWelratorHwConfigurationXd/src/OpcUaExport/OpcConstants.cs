using System;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaExport
{
    internal static class OpcConstants
    {
        /// <summary>
        ///  Default value for the attribute ValueRank
        /// </summary>
        internal const Int32 DefaultValueRank = -1;

        internal static class OpcNamespaces
        {
            // HTTP - IETF
            public const string Namespace_GlobalW3_Schema_Uri = "http://www.w3.org/2001/XMLSchema";

            // HTTP - IETF
            public const string Namespace_GlobalW3_SchemaInstance_Uri = "http://www.w3.org/2001/XMLSchema-instance";

            // Opc.Ua.Namespaces.OpcUa -- http://opcfoundation.org/UA/
            public const string Namespace_UA_Uri = "http://opcfoundation.org/UA/";
            /// <summary>
            /// Index 0 is always the UA base namespace and is not written to NamespaceUris.
            /// </summary>
            public const UInt32 Namespace_UA_Index = 0;

            // https://www.w3.org/TR/xmlschema11-2/ with the UANodeSet schema
            public const string Namespace_UA_Schema_Uri = "http://opcfoundation.org/UA/2011/03/UANodeSet.xsd";

            // A new namespace prefix for the UA data types
            public const string Namespace_UA_DataTypes_Prefix = "uax";

            // Opc.Ua.Namespaces.OpcUaXsd
            public const string Namespace_UA_DataTypes_Uri = "http://opcfoundation.org/UA/2008/02/Types.xsd";

            /// <summary>
            /// Index 1 is the first URI exported, the local server; the export order must follow
            /// these indices.
            /// </summary>
            public const UInt32 Namespace_LocalServer_Index = 1;

            // Opc.Ua.Namespaces.DeviceTypes
            public const string Namespace_UADI_Uri = "http://opcfoundation.org/UA/DI/";
            /// <summary>
            /// Index 2 must be the second exported URI.
            /// </summary>
            public const UInt32 Namespace_UADI_Index = 2;

            // A new namespace prefix for the DI data types
            public const string Namespace_UADI_DataTypes_Prefix = "s2";

            // https://www.w3.org/TR/xmlschema11-2/
            // Opc.Ua.Namespaces.DeviceTypesXsd
            public const string Namespace_UADI_DataTypes_Uri = "http://opcfoundation.org/UA/DI/Types.xsd";

            public const string Namespace_Siemens_Uri = "http://www.vendor.example/plc-s7-opcua";
            /// <summary>
            /// Index 3 must be the third exported URI; reordering the Export calls would shift
            /// every index.
            /// </summary>
            public const UInt32 Namespace_Siemens_Index = 3;

            // A new namespace prefix for the Siemens data types
            public const string Namespace_Siemens_DataTypes_Prefix = "s1";

            // https://www.w3.org/TR/xmlschema11-2/
            public const string Namespace_Siemens_DataTypes_Uri = "http://www.vendor.example/plc-s7-opcua/Types.xsd";

            /// <summary>
            /// Generates namespace uris for all namespaces and writes them to the export file
            /// </summary>
            /// <param name="xmlWriter"></param>
            public static void Export(System.Xml.XmlWriter xmlWriter)
            {
                // Only indices 1 to 3 are written here, in index order; index 0 is implicit.
                xmlWriter.WriteStartElement("NamespaceUris");
                           
                xmlWriter.WriteElementString("Uri", OpcUAKnownNodes.LocalServerURI);
                xmlWriter.WriteElementString("Uri", Namespace_UADI_Uri);
                xmlWriter.WriteElementString("Uri", Namespace_Siemens_Uri);

                xmlWriter.WriteEndElement();
            }
        }
        
        /// <summary>
        /// Flag used to mark node's export status
        /// </summary>
        internal enum ExportState : UInt16
        {
            /// <summary>
            /// Lets a node be queued once and skipped after export, so nodes are not written twice.
            /// </summary>
            None = 0,
            ToBeExported = 1,
            AlreadyExported = 2,
            /// <summary>A node not queued yet (as None).</summary>
            NotYetExported = None,
            /// <summary>A node whose state is not set yet (as None).</summary>
            Unknown = None,
            /// <summary>A node kept out of the export.</summary>
            NotToBeExported = 3,
            /// <summary>A value of a type the export does not support; it is left out.</summary>
            IsNotSupported = 4
        }

        /// <summary>
        /// The namespaces of the exported nodes, by their index in NamespaceUris.
        /// </summary>
        internal enum OpcNamespaceIndex : UInt32
        {
            /// <summary>The PLC's own nodes: the local server's namespace.</summary>
            S7 = OpcNamespaces.Namespace_LocalServer_Index
        }

        
        internal static class OpcArray
        {
            /// <summary>
            ///  Default value for the attribute ValueRank
            /// </summary>
            internal const Int32 DefaultValueRank = -1;
            /// <summary>
            ///  Value for the attribute ValueRank for one dimension arrays
            /// </summary>
            internal const Int32 OneDimArrayValueRank = 1;

            internal const string ValueRank = "ValueRank";
            internal const string Dimensions = "ArrayDimensions";              
        }

        
        /// <summary>
        /// Identifies the type of an OPC UA node
        /// </summary>
        internal enum OpcUANodeTypes
        {
            UAObject,
            UAObjectType,
            UAVariable,
            UADataType,
            UAVariableType,
            UAReferenceType,
            Definition,
            References,
            Reference,
            Value
        }

        public static class SiemensStandard
        {
            // Type name prefixes to qualify instance nodes and types
            public const string DataTypeNodePrefix = "DT_";
            public const string VariableTypeNodePrefix = "VT_";
            public const string ObjectTypeNodePrefix = "OT_";
            public const string VariablePrefix = "V_";
            public const string ObjectPrefix = "O_";

            /// <summary>
            /// Enum for the extracted siemens standard nodes.
            /// </summary>
            public enum Nodes
            {
                SimaticOperatingState = 3063,
                SimaticOperatingState_EnumValues = 6083,
                // The operating state's values node as the known nodes name it.
                WelratorOperatingState_EnumValues = 6083,

                SimaticDeviceType = 1002,
                // DI:OptionalPlaceholder
                SimaticDeviceType_DataBlocksGlobal = 5063,
                // DI:OptionalPlaceholder
                SimaticDeviceType_DataBlocksInstance = 5064,
                // DI:OptionalPlaceholder
                SimaticDeviceType_Counters = 5062,
                // DI:OptionalPlaceholder
                SimaticDeviceType_Timers = 5061,
                // DI:OptionalPlaceholder
                SimaticDeviceType_Inputs = 5059,
                // DI:OptionalPlaceholder
                SimaticDeviceType_Memory = 5065,
                // DI:OptionalPlaceholder
                SimaticDeviceType_Outputs = 5060,
                // DI:OptionalPlaceholder
                SimaticDeviceType_EngineeringRevision = 6070,
                // DI:OptionalPlaceholder
                SimaticDeviceType_OperatingMode = 6071,
                // DI:OptionalPlaceholder
                SimaticDeviceType_OrderNumber = 6072,

                SimaticBlockType = 1003,
                // DI:OptionalPlaceholder
                SimaticBlockType_Constants = 5068,
                SimaticBlockType_Inputs = 5024,
                // DI:OptionalPlaceholder
                SimaticBlockType_InOuts = 5067,
                SimaticBlockType_Outputs = 5026,
                // DI:OptionalPlaceholder
                SimaticBlockType_Static = 5066,

                // added nodeids of DI 1.01 that are required for 44G007 topology, to avoid occupying of
                // missing UA constants since here it is wrongly spoken about optional nodes that are not really 
                // optional in the 44G007 DeviceTopology and ManufacturerModel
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
                /// <summary>
                /// This value is -10019 and does not follow the -1001 to -1020 sequence of its
                /// neighbours.
                /// </summary>
                Outputs = -10019,
                Timers = -1020,
            }

            /// <summary>
            /// Node ids of new references
            /// </summary>
            public enum References
            {
                HasInOutVar = 4002,
                HasInputVar = 4003,
                HasOutputVar = 4004,
                HasLocalVar = 4005
            }

            /// <summary>
            /// Enum for the extracted siemens standard data types
            /// </summary>
            public enum Types
            {
                SimaticOperatingState = 3063,
                SimaticOperatingState_EnumValues = 6083,
                // The operating state and its values as the known nodes name them.
                WelratorOperatingState = 3063,
                WelratorOperatingState_EnumValues = 6083,

                /// <summary>
                /// Negative type values are local codes; several share a value, e.g. ULINT and
                /// LWORD are both -9, so converting from a number gives only one of those names.
                /// </summary>
                LINT = -8,
                DINT = -6,
                INT = -4,
                SINT = -2,
                ULINT = -9,
                UDINT = -7,
                UINT = -5,
                USINT = -3,
                LWORD = -9,
                DWORD = -7,
                WORD = -5,
                BYTE = -3,
                BOOL = -1,
                BBOOL = -100,
                REAL = -10,
                LREAL = -11,
                LTIME = 3007,
                TIME = 3006,
                S5TIME = 3005,
                LDT = -13,
                DATE_AND_TIME = 3011,
                DATE = 3008,
                LTIME_OF_DAY = 3010,
                TIME_OF_DAY = 3009,
                /// <summary>
                /// WSTRING and STRING share -12, and WCHAR and CHAR share the codes of UINT and
                /// USINT.
                /// </summary>
                WSTRING = -12,
                STRING = -12,
                WCHAR = -5,
                CHAR = -3,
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
                EVENT_SWINT = 3065,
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
                SimaticStructures = 3400,
                SimaticStructuresType = 2400,
                SimaticSystemStructures = 3500,
                SimaticSystemStructuresType = 2500,
                // The structure types as the known nodes name them.
                WelratorStructures = 3400,
                WelratorStructuresType = 2400,
                WelratorSystemStructures = 3500,
                WelratorSystemStructuresType = 2500,
                DT_POINTER = 3501,
                DT_ANY = 3502,
                DT_REMOTE = 3523,
                DT_VARIANT = 3503,
                VT_POINTER = 2501,
                VT_ANY = 2502,
                VT_REMOTE = 2523,
                VT_VARIANT = 2503,
                /// <summary>
                /// Values for unsupported and user-defined types, kept apart from the mapped codes
                /// above.
                /// </summary>
                UnSupported = -2500,
                UserDefined = -2499,
                UserDefined_VT = -2498,
            }
        }

        public static class UAStandard
        {
            /// <summary>
            /// Nodeids of the relevant UA nodes
            /// </summary>
            public enum Nodes
            {
                BaseDataType = 24,
                BaseObjectType = 58,
                FolderType = 61,
                BaseVariableType = 62,
                BaseDataVariableType = 63,
                PropertyType = 68,
                DataTypeEncodingType = 76,
                Mandatory = 78,
                Optional = 80,
                // Optional placeholder does not refer to hierarchical reference type HasOptionalComponent in UA
                // In AutomationML it is a stated that HasComponent will be ised instead of HasOptionalComponent for DI.
                // In that respect the following definition is useful for PLCs
                OptionalPlaceholder = 11508,
                Objects = 85,
                ObjectTypes = 88,
                VariableTypes = 89,
                DataTypes = 90,
                ReferenceTypes = 91,
                NamespaceUri = 107,
                // attribute/property of a UAVariable/Property, defining the Icon in DeviceTopology
                Icon = 3067,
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

                // The x2SimaticSystemStructures_DT node is modelled under this optional node in the default xml 
                DefaultXml = 7616,
            }

            /// <summary>
            /// Node ids of references
            /// </summary>
            public enum References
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

            /// <summary>
            /// Node ids of types
            /// </summary>
            public enum Types
            {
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
                /// <summary>
                /// Ids follow the UA built-in type numbering, so listing order is not numeric
                /// order.
                /// </summary>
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
                // Topology: not defined in UA constants
                ServerState = 852,

                // The x2SimaticSystemStructures_DT node is modelled under this optional node in the default xml
                DefaultXML = 7616,

                // make abstract namespace-independent type types here
                EnumValueType = 7594,
            }
        }

        /// <summary>
        /// AccessLevel
        /// </summary>
        [Flags]
        internal enum VariableAccessLevel : UInt16
        {
            None = 0,
            /// <summary>
            /// ReadWrite 3 combines the read bit 1 with a write bit 2.
            /// </summary>
            ReadOnly = 1,
            ReadWrite = 3,
        };
        
    }
}
