using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using OpcUa.Itf.Interfaces.Services;
using Siemens.Automation.DomainServices.StructureProvider;

namespace Siemens.Welrator.OPC
{
    using NamespaceIndex = OpcConstants.OpcNamespaces.NamespaceIndex;

    /// <summary>
    /// The nodes one export can refer to, by local node id: the standard nodes of OPC UA (namespace 0) and of device
    /// integration (UADI), the predefined nodes of the PLC's server namespace, the PLC itself, and the nodes the export
    /// adds. Initialize fills it with the settings of one export and Reset empties it again.
    /// </summary>
    internal static class OpcUAKnownNodes
    {
        // Markers of the type kinds (>= 99993) and the placeholders of user types (<= -2498) are no nodes.
        private const int c_FirstMarkerType = 99993;
        private const int c_LastPlaceholderType = -2498;

        private static IDictionary<string, AbstractOpcUANode> s_KnownNodes = new Dictionary<string, AbstractOpcUANode>();
        private static IList<AbstractOpcUANode> s_NodesWithAlias = new List<AbstractOpcUANode>();
        private static ISet<AbstractOpcUANode> s_ConvertedNodes = new HashSet<AbstractOpcUANode>();
        private static ISet<IStructureItem> s_ItemsNeedingToBeSkipped = new HashSet<IStructureItem>();

        /// <summary>
        /// Tells the kinds of the PLC's data types (complex types, localized texts, byte strings ...); set by the export.
        /// </summary>
        public static IOpcUaDataTypeIdentityService m_IdentityService;

        public static string PlcName { get; private set; }

        public static string LocalServerURI { get; private set; }

        public static bool UseDefaultTime { get; private set; }

        public static bool ExportMultiLangComments { get; private set; }

        public static bool ShouldExportArrayMembers { get; private set; }

        public static CultureInfo DefaultCultureInfo { get; private set; }

        public static bool IsProjectVersionCompactibleForDTD { get; private set; }

        public static bool IsConfigurationCompatibleForEncodingNodeGenericExport { get; private set; }

        public static bool IsConfigurationCompactibleForServerMethod { get; private set; }

        public static bool IsConfigurationCompactibleForNodeSetSchemaV1_04 { get; private set; }

        public static bool SupportsUnions { get; private set; }

        /// <summary>
        /// The structured types the data type dictionary of the export describes.
        /// </summary>
        public static List<IStructureItem> DataTypeDictionary { get; private set; } = new List<IStructureItem>();

        /// <summary>
        /// Structs used in arrays of method arguments; they are exported after the data.
        /// </summary>
        public static List<AbstractOpcXmlExporterTypeBase> DatatypeNodesForNestedStructsInArray { get; private set; } = new List<AbstractOpcXmlExporterTypeBase>();

        #region Known nodes

        /// <summary>
        /// The known node; an unknown id fails the export.
        /// </summary>
        public static AbstractOpcUANode GetKnownNode(string nodeIdLocal)
        {
            AbstractOpcUANode node = GetKnownNodeIfExist(nodeIdLocal);
            if (node == null)
            {
                throw new OpcException(Feedback.MessageId.CC_OPC_UA_EXPORT_FAILED);
            }
            return node;
        }

        /// <summary>
        /// The known node; null for an unknown id.
        /// </summary>
        public static AbstractOpcUANode GetKnownNodeIfExist(string nodeIdLocal)
        {
            if (nodeIdLocal == null)
            {
                return null;
            }
            s_KnownNodes.TryGetValue(nodeIdLocal, out AbstractOpcUANode node);
            return node;
        }

        /// <summary>
        /// Adds a node of the export; a second node of the same local id fails the export.
        /// </summary>
        public static void AddUserNode(AbstractOpcUANode newUserDefinedNode)
        {
            if (newUserDefinedNode == null)
            {
                throw new ArgumentNullException(nameof(newUserDefinedNode));
            }
            if (s_KnownNodes.ContainsKey(newUserDefinedNode.NodeIdLocal))
            {
                throw new OpcException(Feedback.MessageId.CC_OPC_UA_EXPORT_FAILED);
            }
            AddNode(newUserDefinedNode.NodeIdLocal, newUserDefinedNode);
        }

        /// <summary>
        /// Marks a node as replaced by a converted one (a localized text, byte string ...): it is not checked at the end.
        /// </summary>
        public static void AddConvertedNodeToList(AbstractOpcUANode node)
        {
            if (node != null)
            {
                s_ConvertedNodes.Add(node);
            }
        }

        /// <summary>
        /// Marks an item whose node a converted node replaces.
        /// </summary>
        public static void AddItemNeedingToBeSkippedToList(IStructureItem item)
        {
            if (item != null)
            {
                s_ItemsNeedingToBeSkipped.Add(item);
            }
        }

        private static void AddNode(string key, AbstractOpcUANode node)
        {
            s_KnownNodes[key] = node;
            if (node.HasAlias && !s_NodesWithAlias.Contains(node))
            {
                s_NodesWithAlias.Add(node);
            }
        }

        #endregion

        #region Initialize and reset

        /// <summary>
        /// Takes the settings of the export and knows the standard and predefined nodes afterwards.
        /// </summary>
        public static void Initialize(OPCSettings settings)
        {
            if (settings == null)
            {
                throw new ArgumentNullException(nameof(settings));
            }
            Reset();
            PlcName = settings.PLCName;
            LocalServerURI = settings.LocalServerURI;
            UseDefaultTime = settings.DefaultTime;
            ExportMultiLangComments = settings.ExportMultiLangComments;
            ShouldExportArrayMembers = settings.ShouldExportArrayMembers;
            DefaultCultureInfo = settings.DefaultCulture;
            IsProjectVersionCompactibleForDTD = settings.IsProjectVersionCompactibleForDTD;
            IsConfigurationCompatibleForEncodingNodeGenericExport = settings.IsConfigurationCompatibleForEncodingNodeGenericExport;
            IsConfigurationCompactibleForServerMethod = settings.IsConfigurationCompactibleForServerMethod;
            IsConfigurationCompactibleForNodeSetSchemaV1_04 = settings.IsConfigurationCompactibleForNodeSetSchemaV1_04;
            SupportsUnions = settings.IsConfigurationCompactibleForUnions;

            InitializeStandardReferences();
            InitializeStandardTypes();
            InitializeStandardNodes();
            InitializeSiemensReferences();
            InitializeSiemensTypes();
            InitializeSiemensNodes();
        }

        /// <summary>
        /// Forgets all nodes and settings of the last export.
        /// </summary>
        public static void Reset()
        {
            s_KnownNodes = new Dictionary<string, AbstractOpcUANode>();
            s_NodesWithAlias = new List<AbstractOpcUANode>();
            s_ConvertedNodes = new HashSet<AbstractOpcUANode>();
            s_ItemsNeedingToBeSkipped = new HashSet<IStructureItem>();
            DataTypeDictionary = new List<IStructureItem>();
            DatatypeNodesForNestedStructsInArray = new List<AbstractOpcXmlExporterTypeBase>();
            m_IdentityService = null;
        }

        private static IOpcUANodeIdAttribute NumericId(int id, string name, NamespaceIndex nameSpaceIndex)
        {
            return OpcUANodeIdFactory.CreateNumericNodeId((uint)id, name, name, nameSpaceIndex);
        }

        private static void InitializeStandardReferences()
        {
            foreach (OpcConstants.UAStandard.References reference in Enum.GetValues(typeof(OpcConstants.UAStandard.References)))
            {
                AddNode(reference.ToString(), new OpcUAReferenceTypeNode(NumericId((int)reference, reference.ToString(), NamespaceIndex.UA), isStandardNode: true));
            }
        }

        private static void InitializeStandardTypes()
        {
            foreach (string name in Enum.GetNames(typeof(OpcConstants.UAStandard.Types)))
            {
                var type = (OpcConstants.UAStandard.Types)Enum.Parse(typeof(OpcConstants.UAStandard.Types), name);
                if (type == OpcConstants.UAStandard.Types.Undefined)
                {
                    continue;
                }
                IOpcUANodeIdAttribute nodeId = NumericId((int)type, name, NamespaceIndex.UA);
                switch (type)
                {
                    case OpcConstants.UAStandard.Types.DefaultXML:
                        // The XML encoding of a structure: an object.
                        AddNode(name, new OpcUAObjectNode(nodeId, isStandardNode: true));
                        break;
                    case OpcConstants.UAStandard.Types.Structure:
                    case OpcConstants.UAStandard.Types.Union:
                    case OpcConstants.UAStandard.Types.Argument:
                    case OpcConstants.UAStandard.Types.EnumValueType:
                    case OpcConstants.UAStandard.Types.ServerState:
                        AddNode(name, new OpcUAStructuredDataTypeNode(nodeId, isStandardNode: true));
                        break;
                    default:
                        AddNode(name, new OpcUADataTypeNode(nodeId, isStandardNode: true));
                        break;
                }
            }
        }

        /// <summary>
        /// The standard nodes by their kind, worked out from their names: BaseDataType is a data type, the variable types
        /// (…VariableType, PropertyType, …DescriptionType, …DictionaryType) hold BaseDataType values, the other …Type
        /// nodes are object types, and the rest are objects. Nodes named …_DI belong to device integration.
        /// </summary>
        private static void InitializeStandardNodes()
        {
            var variableTypes = new[] { "BaseVariableType", "BaseDataVariableType", "PropertyType", "DataTypeDescriptionType", "DataTypeDictionaryType" };
            var nodeNames = Enum.GetNames(typeof(OpcConstants.UAStandard.Nodes));
            // The data type comes first, as the variable types refer to it.
            foreach (string name in nodeNames.OrderBy(name => name == "BaseDataType" ? 0 : 1))
            {
                int id = (int)Enum.Parse(typeof(OpcConstants.UAStandard.Nodes), name);
                NamespaceIndex nameSpaceIndex = name.EndsWith("_DI", StringComparison.Ordinal) ? NamespaceIndex.UADI : NamespaceIndex.UA;
                IOpcUANodeIdAttribute nodeId = NumericId(id, name, nameSpaceIndex);
                if (name == "BaseDataType")
                {
                    AddNode(name, new OpcUADataTypeNode(nodeId, isStandardNode: true, isAbstract: true));
                }
                else if (variableTypes.Contains(name))
                {
                    AddNode(name, new OpcUAVariableTypeNode(nodeId, "BaseDataType", isStandardNode: true));
                }
                else if (name.EndsWith("Type", StringComparison.Ordinal) || name.EndsWith("Type_DI", StringComparison.Ordinal))
                {
                    AddNode(name, new OpcUAObjectTypeNode(nodeId, isStandardNode: true));
                }
                else
                {
                    AddNode(name, new OpcUAObjectNode(nodeId, isStandardNode: true));
                }
            }
        }

        /// <summary>
        /// The reference types of the PLC's server namespace are sub types of HasComponent.
        /// </summary>
        private static void InitializeSiemensReferences()
        {
            foreach (OpcConstants.SiemensStandard.References reference in Enum.GetValues(typeof(OpcConstants.SiemensStandard.References)))
            {
                var referenceType = new OpcUAReferenceTypeNode(NumericId((int)reference, reference.ToString(), NamespaceIndex.Siemens), isStandardNode: true);
                AddNode(reference.ToString(), referenceType);
                referenceType.References.Add(new OpcUAReferenceNode(OpcConstants.UAStandard.References.HasComponent.ToString(), OpcConstants.UAStandard.References.HasSubtype, false));
            }
        }

        /// <summary>
        /// The PLC's data types: a negative id stands for the OPC UA type of that id (e.g. LINT = -8 for Int64), a
        /// positive one is a predefined type of the server namespace; the structures are structured types with their
        /// variable types, and the enumeration values are properties.
        /// </summary>
        private static void InitializeSiemensTypes()
        {
            var variableTypes = new List<KeyValuePair<string, int>>();
            foreach (string name in Enum.GetNames(typeof(OpcConstants.SiemensStandard.Types)))
            {
                int id = (int)Enum.Parse(typeof(OpcConstants.SiemensStandard.Types), name);
                if (id >= c_FirstMarkerType || id <= c_LastPlaceholderType || s_KnownNodes.ContainsKey(name))
                {
                    continue;
                }
                if (id < 0)
                {
                    if (Enum.IsDefined(typeof(OpcConstants.UAStandard.Types), -id))
                    {
                        AddNode(name, GetKnownNode(((OpcConstants.UAStandard.Types)(-id)).ToString()));
                    }
                    continue;
                }
                IOpcUANodeIdAttribute nodeId = NumericId(id, name, NamespaceIndex.Siemens);
                if (name.EndsWith("_EnumValues", StringComparison.Ordinal))
                {
                    var enumValues = new OpcUAVariableNode(nodeId, OpcConstants.UAStandard.Types.EnumValueType.ToString(), string.Empty, isStandardNode: true);
                    AddNode(name, enumValues);
                }
                else if (name.EndsWith("StructuresType", StringComparison.Ordinal))
                {
                    variableTypes.Add(new KeyValuePair<string, int>(name, id));
                }
                else if (name.EndsWith("Structures", StringComparison.Ordinal))
                {
                    var structures = new OpcUAStructuredDataTypeNode(nodeId, isStandardNode: true, isAbstract: true);
                    AddNode(name, structures);
                    structures.References.Add(new OpcUAReferenceNode(OpcConstants.UAStandard.Types.Structure, OpcConstants.UAStandard.References.HasSubtype, false));
                }
                else
                {
                    var dataType = new OpcUADataTypeNode(nodeId, isStandardNode: true);
                    AddNode(name, dataType);
                    if (s_ElementaryBaseTypes.TryGetValue(name, out int baseType))
                    {
                        dataType.References.Add(new OpcUAReferenceNode((OpcConstants.UAStandard.Types)baseType, OpcConstants.UAStandard.References.HasSubtype, false));
                    }
                }
            }
            // The variable types of the structures (e.g. SimaticStructuresType) hold values of their structure.
            foreach (var variableType in variableTypes)
            {
                string dataType = variableType.Key.Substring(0, variableType.Key.Length - "Type".Length);
                var node = new OpcUAVariableTypeNode(NumericId(variableType.Value, variableType.Key, NamespaceIndex.Siemens), dataType, isStandardNode: true, isAbstract: true);
                AddNode(variableType.Key, node);
                node.References.Add(new OpcUAReferenceNode(OpcConstants.UAStandard.Nodes.BaseDataVariableType, OpcConstants.UAStandard.References.HasSubtype, false));
            }
        }

        /// <summary>
        /// The OPC UA built-in type of each elementary type of the PLC that has a node of its own, by the id the
        /// hardware configuration's export (002's OpcUAKnownNodes.InitializeSiemensElementaryTypes) gives it; LTIME and
        /// LTOD, which that table lacks, by the value 036's IOperandTypeReader reads of them (Int64, UInt64), as its
        /// values of the others match the table's.
        /// </summary>
        private static readonly Dictionary<string, int> s_ElementaryBaseTypes = new Dictionary<string, int>
        {
            ["BYTE"] = 3, ["WORD"] = 5, ["DWORD"] = 7, ["LWORD"] = 9, ["TIME"] = 6, ["DATE"] = 4, ["S5TIME"] = 5, ["DT"] = 13,
            ["TOD"] = 7, ["CHAR"] = 3, ["WCHAR"] = 5, ["STRING"] = 12, ["TIMER"] = 5, ["COUNTER"] = 5, ["LTIME"] = 8, ["LTOD"] = 9,
        };

        /// <summary>
        /// The predefined nodes of the server namespace (the device and block types and the folders and properties of a
        /// device), the PLC itself (below Objects), and the virtual names of a device's members: a virtual name X stands
        /// for the device integration node X_DI, else for the device type's member SimaticDeviceType_X.
        /// </summary>
        private static void InitializeSiemensNodes()
        {
            var virtualNames = new List<string>();
            foreach (string name in Enum.GetNames(typeof(OpcConstants.SiemensStandard.Nodes)))
            {
                int id = (int)Enum.Parse(typeof(OpcConstants.SiemensStandard.Nodes), name);
                if (s_KnownNodes.ContainsKey(name))
                {
                    continue;
                }
                if (id < 0)
                {
                    virtualNames.Add(name);
                    continue;
                }
                IOpcUANodeIdAttribute nodeId = NumericId(id, name, NamespaceIndex.Siemens);
                if (name == OpcConstants.SiemensStandard.Nodes.SimaticDeviceType.ToString() || name == OpcConstants.SiemensStandard.Nodes.SimaticBlockType.ToString())
                {
                    AddNode(name, new OpcUAObjectTypeNode(nodeId, isStandardNode: true));
                }
                else if (id >= 6000)
                {
                    // Properties (ids 6xxx): the dictionary of the data types, the namespace, the revisions ...
                    string dataType = name == OpcConstants.SiemensStandard.Nodes.OPC_DataTypeDictionary.ToString()
                        ? OpcConstants.UAStandard.Types.ByteString.ToString()
                        : OpcConstants.UAStandard.Types.String.ToString();
                    AddNode(name, new OpcUAVariableNode(nodeId, dataType, string.Empty, isStandardNode: true));
                }
                else
                {
                    AddNode(name, new OpcUAObjectNode(nodeId, isStandardNode: true));
                }
            }

            foreach (string name in virtualNames)
            {
                if (name == OpcConstants.SiemensStandard.Nodes.PLC.ToString())
                {
                    AddNode(name, CreatePlcNode());
                    continue;
                }
                AbstractOpcUANode node = GetKnownNodeIfExist(name + "_DI") ?? GetKnownNodeIfExist(OpcConstants.SiemensStandard.Nodes.SimaticDeviceType + "_" + name);
                if (node != null)
                {
                    AddNode(name, node);
                }
            }
        }

        /// <summary>
        /// The PLC: an object of the server namespace named after the PLC, organized below Objects. It is written at the
        /// end of the export where nothing wrote it before (ExportState ToBeChecked).
        /// </summary>
        private static AbstractOpcUANode CreatePlcNode()
        {
            string plcName = PlcName ?? string.Empty;
            var plcNode = new OpcUAObjectNode(OpcUANodeIdFactory.CreateStringNodeId(plcName, plcName, NamespaceIndex.Siemens));
            plcNode.References.Add(new OpcUAReferenceNode(OpcConstants.UAStandard.Nodes.Objects, OpcConstants.UAStandard.References.Organizes, false));
            plcNode.References.Add(new OpcUAReferenceNode(OpcConstants.UAStandard.Nodes.FolderType, OpcConstants.UAStandard.References.HasTypeDefinition, true));
            plcNode.ExportState = OpcConstants.ExportState.ToBeChecked;
            return plcNode;
        }

        #endregion

        #region End of export

        /// <summary>
        /// Writes the aliases of the data and reference types the export uses, ordered by their numeric id.
        /// </summary>
        public static void FinalWriteUsedAliases(XmlWriter xmlWriter)
        {
            if (s_NodesWithAlias.Count == 0)
            {
                return;
            }
            xmlWriter.WriteStartElement("Aliases");
            foreach (AbstractOpcUANode aliasNode in s_NodesWithAlias.OrderBy(node => (node as AbstractOpcUATypeNode)?.NumericNodeIdLocal ?? 0))
            {
                aliasNode.ExportAlias(xmlWriter);
            }
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Logs an error for every node of the export that still waits to be written.
        /// </summary>
        public static void FinalCheckOfExportStates()
        {
            foreach (AbstractOpcUANode node in s_KnownNodes.Values.Distinct())
            {
                if (node.IsStandardNode || s_ConvertedNodes.Contains(node) || node.ExportState != OpcConstants.ExportState.ToBeExported)
                {
                    continue;
                }
                OpcXmlExporterErrorCollector.LogError("ERROR", "The node \"" + node.NodeId + "\" (" + node.DisplayName + ") is needed to be exported (current ExportState: " + node.ExportState + ") !");
            }
        }

        #endregion
    }
}
