/*
 * Builds the OPC UA variable node for a structured instance during export, along with the data
 * type, variable type and encoding nodes it points to. Each of those nodes is reused from
 * OpcUAKnownNodes when already registered and created and registered otherwise. The constructor
 * does all the work: it picks a data type name, resolves the data type node, derives the variable
 * type from it, then builds and registers the variable node that subclasses later export. For
 * arrays whose members are not exported, the types of nested structs are registered first, and
 * their type exporters are queued in DatatypeNodesForNestedStructsInArray for later output.
 */
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Common.Toolbox;
using Siemens.Welrator.Lang;
using Siemens.Welrator.Lang.DataBlock.Classes;
using Siemens.Welrator.Lang.DataBlock.Contract;
using Siemens.Welrator.Lang.Interfaces.LanguageObject;
using Siemens.Welrator.Lang.OV.Enums;
using Siemens.Welrator.Lang.OV.Primitives.Account;
using Siemens.Welrator.Lang.Types;
using Siemens.Welrator.Lang.Types.Interfaces.Languages;
using OpcUa.Itf.Interfaces.Services;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace Siemens.Welrator.OPC
{
    /// <summary>
    /// An exporter for the structure type instances, such that the corresponding value could be checked with the visualization
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]// Owns member but does not dispose, as a member of this class the property IXmlExporter is return.
    internal abstract class AbstractOpcXmlExporterDataStructuredBase : AbstractOpcXmlInstanceExporter
    {
        /// <summary>
        /// Namespace used for every string node id this class creates for variable types, data
        /// types and encodings; the constructor always sets it to the Siemens namespace.
        /// </summary>
        private readonly OpcConstants.OpcNamespaces.NamespaceIndex m_NameSpaceIndex;
        protected AbstractOpcXmlExporterDataStructuredBase(IStructureItem si, string name, string parentName, ExportContext exportContext) : base(si, parentName, exportContext)
        {
            if (si == null)
            {
                throw new ArgumentNullException(nameof(si));
            }

            m_NameSpaceIndex = OpcConstants.OpcNamespaces.NamespaceIndex.Siemens;

            // When array members are not exported, the array's element structs still need their
            // data types. So every nested struct type is defined now, before this item's own data
            // type node is resolved.
            if (StructureItem.DataType.IsArray && !OpcUAKnownNodes.ShouldExportArrayMembers)
            {
                DefineAndCollectDatatypesOfAllNestedStructs(StructureItem, exportContext);
            }

            string datatype = si.GetDataTypeNameForStructureType(false);

            // Potential complex types are checked in this order, and the first match wins: an item
            // holding both a LocalizedText and a Guid becomes LocalizedText. If none matches, the
            // constructor returns here, so OpcUaNode stays unset and nothing is registered for
            // this item.
            if (OpcUAKnownNodes.m_IdentityService.IsPotentialComplexType(si, false))
            {
                if (HasLocalizedText(si))
                {
                    datatype = "LocalizedText";
                }
                else if (HasByteString(si))
                {
                    datatype = "ByteString";
                }
                else if (HasGuid(si))
                {
                    datatype = "Guid";
                }
                else if (HasDynamicArray(si))
                {
                    // For a dynamic array, the data type is the upper-cased real name of the
                    // second child's type, taken from the first element when the item itself is an
                    // array. For example, a child whose real name is "Int" gives "INT".
                    datatype = si.DataType.IsArray ? si.Children[0].Children[1]?.GetDataType().CtsDataType.RealName().ToUpper(CultureInfo.InvariantCulture) : si.Children[1]?.GetDataType().CtsDataType.RealName().ToUpper(CultureInfo.InvariantCulture);
                }
                else { return; }
            }

            // Standard OPC UA data types are matched by their plain name first. Only an unknown
            // name leads to a new structured data type node.
            OpcUADataTypeNode dataTypeNode = CheckAndCreateDataTypeNode(datatype, si);

            OpcUAVariableTypeNode variableType = null;

            // The variable type depends on whether the data type node just resolved is a standard
            // node, so this call must follow CheckAndCreateDataTypeNode.
            variableType = CheckAndCreateVariableTypeNode(si, dataTypeNode, datatype);
            OpcUaNode = CreateVariableNodeWithReferences(si, name, dataTypeNode, variableType);
            // Registering the node lets section lookups, such as GetKnownNode(ParentNodeIdLocal),
            // and later exporters find it by its local id.
            OpcUAKnownNodes.AddUserNode(OpcUaNode);
        }
        /// <summary>
        /// A standard data type maps to the built-in BaseDataVariableType. A user-defined type gets
        /// its own variable type, which is reused when one is already registered under the prefixed
        /// name.
        /// </summary>
        private OpcUAVariableTypeNode CheckAndCreateVariableTypeNode(IStructureItem si, OpcUADataTypeNode dataTypeNode, string dataType)
        {
            if (!dataTypeNode.IsStandardNode)
            {
                return CreateVariableTypeNode(dataType, dataTypeNode, GetBaseVariableTypeNode(si));
            }
            return OpcUAKnownNodes.GetKnownNode(OpcConstants.UAStandard.Nodes.BaseDataVariableType.ToString()) as OpcUAVariableTypeNode;
        }
        /// <summary>
        /// Returns null, meaning no children are exported, in three cases: for arrays when array
        /// members are not exported, for strings or items without children, and for items the
        /// identity service loaded through the DLC manager sees as potential complex types. If that
        /// service cannot be loaded, the children are returned.
        /// </summary>
        protected override IReadOnlyList<IStructureItem> GetChildrenToBeExported()
        {
            //Note: in data export mode the instance structure has to be exported only some values have to be exported in type export mode
            IReadOnlyList<IStructureItem> result = null;
            //export of array members is always an struct!!!
            if (StructureItem.DataType.IsArray && !OpcUAKnownNodes.ShouldExportArrayMembers)
            {
                return result;
            }

            if (StructureItem.Children != null && StructureItem.Children.Count > 0 && !StructureItem.DataType.IsString)
            {
                var opcUaDataTypeIdentService = (((IServiceProvider)StructureItem.Root).GetService(typeof(ICoreObject)) as ICoreObject).GetWorkingContext().DlcManager.Load("Siemens.Welrator.OpcUa.BusinessLogic.Services.OpcUaDataTypeIdentityServiceProvider") as IOpcUaDataTypeIdentityServiceProvider;
                IOpcUaDataTypeIdentityService dataTypeIdentService = opcUaDataTypeIdentService?.GetDataTypeService();
                if (dataTypeIdentService != null && dataTypeIdentService.IsPotentialComplexType(StructureItem, false))
                {
                    return result;
                }

                result = StructureItem.Children;
            }
            return result;
        }
        /// <summary>
        /// In the data contexts, each child gets its own exporter through the base traversal. In
        /// type contexts only this item's own node is written, and only when CheckChildrenCondition
        /// holds.
        /// </summary>
        protected override void TraverseAndCreateOpcXmlExporterForChildren(XmlWriter xmlWriter)
        {
            if ((ExportContext == ExportContext.Data) || (ExportContext == ExportContext.DataUDT) || (ExportContext == ExportContext.DataFB) || (ExportContext == ExportContext.DataSDT))
            {
                base.TraverseAndCreateOpcXmlExporterForChildren(xmlWriter);
            }
            else if (StructureItem.CheckChildrenCondition())
            {
                OpcUaNode.Export(xmlWriter);
            }
        }

        private OpcUAVariableNode CreateVariableNodeWithReferences(IStructureItem si, string name, OpcUADataTypeNode dataTypeNode, OpcUAVariableTypeNode variableTypeNode)
        {
            OpcUAVariableNode variableNode = null;
            // Arrays and scalars both take the data type node's local id as their data type; only
            // the node kind differs.
            if (si.DataType.IsArray)
            {
                variableNode = CreateArrayVariableNode(name, dataTypeNode.NodeIdLocal, ParentNodeIdLocal);
            }
            else
            {
                variableNode = CreateVariableNode(name, dataTypeNode.NodeIdLocal, ParentNodeIdLocal, true);
            }

            // A forward HasTypeDefinition reference points to the variable type resolved in the
            // constructor.
            variableNode.References.Add(new OpcUAReferenceNode(variableTypeNode.NodeIdLocal, OpcConstants.UAStandard.References.HasTypeDefinition.ToString(), true));

            // Only items without a section are linked to their parent here. With a section,
            // including an empty one, the inverse section reference is added later by
            // AbstractOpcXmlInstanceExporter.Export.
            if (si.GetSection() == null)
            {
                // A top-level tag hangs under its folder with an inverse Organizes reference.
                // Every other item is an inverse HasComponent of its parent.
                if ((si.Parent == null) && si.IsTag())
                {
                    variableNode.References.Add(new OpcUAReferenceNode(variableNode.ParentNode.NodeIdLocal, OpcConstants.UAStandard.References.Organizes.ToString(), false));
                }
                else
                {
                    variableNode.References.Add(new OpcUAReferenceNode(variableNode.ParentNode.NodeIdLocal, OpcConstants.UAStandard.References.HasComponent.ToString(), false));
                }
            }
            variableNode.ExportState = OpcConstants.ExportState.ToBeExported;
            return variableNode;
        }
        /// <summary>
        /// Structs derived from the system library subtype the system structures variable type; all
        /// other structs subtype the general structures variable type.
        /// </summary>
        private OpcUAVariableTypeNode GetBaseVariableTypeNode(IStructureItem item)
        {
            string baseVariableTypeString = null;
            if (item.GetDataType().Struct.IsDerivedFromSystemLibrary())
            {
                baseVariableTypeString = OpcConstants.SiemensStandard.Types.WelratorSystemStructuresType.ToString();
            }
            else
            {
                baseVariableTypeString = OpcConstants.SiemensStandard.Types.WelratorStructuresType.ToString();
            }
            return OpcUAKnownNodes.GetKnownNode(baseVariableTypeString) as OpcUAVariableTypeNode;
        }
        /// <summary>
        /// Checked in order: the system library test comes first, so a union from the system
        /// library still gets the system structures base. Other unions subtype the standard Union
        /// type, and everything else subtypes the general structures type.
        /// </summary>
        private OpcUADataTypeNode GetBaseDataTypeNode(IStructureItem item)
        {
            string baseDataTypeString = null;
            if (item.GetDataType().Struct.IsDerivedFromSystemLibrary())
            {
                baseDataTypeString = OpcConstants.SiemensStandard.Types.WelratorSystemStructures.ToString();
            }
            else if (item.IsUnion())
            {
                baseDataTypeString = OpcConstants.UAStandard.Types.Union.ToString();
            }
            else
            {
                baseDataTypeString = OpcConstants.SiemensStandard.Types.WelratorStructures.ToString();
            }
            return OpcUAKnownNodes.GetKnownNode(baseDataTypeString) as OpcUADataTypeNode;
        }
        private OpcUAVariableTypeNode CreateVariableTypeNode(string dataType, OpcUADataTypeNode dataTypeNode, OpcUAVariableTypeNode baseVariableType)
        {
            // An array always uses BaseDataVariableType, so no per-type variable type is created for
            // arrays.
            if (StructureItem.DataType.IsArray)
            {
                return OpcUAKnownNodes.GetKnownNode(OpcConstants.UAStandard.Nodes.BaseDataVariableType.ToString()) as OpcUAVariableTypeNode;
            }
            else
            {
                // Variable types are shared by name: the first item of a given data type creates
                // the node, and later items reuse it.
                var opcUaVariableTypeNode = OpcUAKnownNodes.GetKnownNodeIfExist(dataType.WithVariableTypePrefix()) as OpcUAVariableTypeNode;
                if (opcUaVariableTypeNode == null)
                {
                    // The identifier keeps the name unchanged when ContainsMoreTwoQuotes holds and
                    // otherwise uses the RemoveQuotes form. The lookup key always keeps the
                    // prefixed original.
                    var id = dataType.ContainsMoreTwoQuotes() ? dataType : dataType.RemoveQuotes();
                    opcUaVariableTypeNode = new OpcUAVariableTypeNode(OpcUANodeIdFactory.CreateStringNodeId(dataType.WithVariableTypePrefix(), id, m_NameSpaceIndex), dataTypeNode.NodeIdLocal, false);
                    //add to known nodes
                    OpcUAKnownNodes.AddUserNode(opcUaVariableTypeNode);
                    // An inverse HasSubtype reference ties the new variable type under its base
                    // variable type.
                    opcUaVariableTypeNode.References.Add(new OpcUAReferenceNode(baseVariableType.NodeIdLocal, OpcConstants.UAStandard.References.HasSubtype.ToString(), false));
                }
                return opcUaVariableTypeNode;
            }
        }
        private OpcUADataTypeNode CheckAndCreateDataTypeNode(string dataType, IStructureItem si)
        {
            OpcUADataTypeNode dataTypeNode = GetDataTypeNode(dataType);
            if (dataTypeNode == null)
            {
                dataTypeNode = CreateDataTypeNode(dataType, si);
            }
            return dataTypeNode;
        }
        /// <summary>
        /// Standard nodes are looked up under the plain name, while user nodes are stored under the
        /// data type prefix. Checking both avoids creating a duplicate of either.
        /// </summary>
        private OpcUADataTypeNode GetDataTypeNode(string @datatype)
        {
            OpcUADataTypeNode dataTypeNode = GetStandardDataTypeNode(@datatype) ?? OpcUAKnownNodes.GetKnownNodeIfExist(@datatype.WithDataTypePrefix()) as OpcUADataTypeNode;
            return dataTypeNode;
        }
        private OpcUADataTypeNode GetStandardDataTypeNode(string @datatype)
        {
            OpcUADataTypeNode result = OpcUAKnownNodes.GetKnownNodeIfExist(datatype) as OpcUADataTypeNode;
            // A non-standard node found under the plain name is ignored here, so only the prefixed
            // lookup in GetDataTypeNode can return user types.
            if (result == null || !result.IsStandardNode)
            {
                return null;
            }
            return result;
        }
        private OpcUAStructuredDataTypeNode CreateDataTypeNode(string dataType, IStructureItem si)
        {
            var id = dataType.ContainsMoreTwoQuotes() ? dataType : dataType.RemoveQuotes();
            OpcUAStructuredDataTypeNode dataTypeNode;
            bool isConfigurationCompatible = false;
            // Only a struct whose children are all accessible gets a defined string node id in the
            // Siemens namespace, and only such a node can get a binary encoding. Any other struct
            // gets an undefined node id and never an encoding.
            if (si.HasOnlyAccessibleChildren())
            {
                dataTypeNode = new OpcUAStructuredDataTypeNode(OpcUANodeIdFactory.CreateStringNodeId(dataType.WithDataTypePrefix(), id, m_NameSpaceIndex));
                if (OpcUAKnownNodes.IsConfigurationCompatibleForEncodingNodeGenericExport)
                {
                    isConfigurationCompatible = true;
                }
            }
            else
            {
                dataTypeNode = new OpcUAStructuredDataTypeNodeUndefined(OpcUANodeIdFactory.CreateUndefinedNodeId(dataType.WithDataTypePrefix(), id));
            }

            OpcUADataTypeNode baseDataType = GetBaseDataTypeNode(si);
            // The node is registered before its references are added.
            // AddItemInDatatypeNodesForNestedStructsInArray relies on this registration to avoid
            // defining the same type twice.
            OpcUAKnownNodes.AddUserNode(dataTypeNode);
            dataTypeNode.References.Add(new OpcUAReferenceNode(baseDataType.NodeIdLocal, OpcConstants.UAStandard.References.HasSubtype.ToString(), false));
            if (isConfigurationCompatible)
            {
                // The encoding object is created once per data type name. The data type then holds
                // a forward HasEncoding reference to it, and the encoding holds the matching
                // inverse reference back.
                CheckAndCreateEncodingNode(dataType);
                dataTypeNode.References.Add(new OpcUAReferenceNode(dataType.WithTypeEncodingPrefix(), OpcConstants.UAStandard.References.HasEncoding.ToString(), true));
            }
            return dataTypeNode;
        }
        private OpcUAObjectNode CheckAndCreateEncodingNode(string dataType)
        {
            OpcUAObjectNode encodingNode = OpcUAKnownNodes.GetKnownNodeIfExist(dataType.WithTypeEncodingPrefix()) as OpcUAObjectNode;
            if (encodingNode == null)
            {
                encodingNode = CreateEncodingNode(dataType);
            }
            return encodingNode;
        }
        private OpcUAObjectNode CreateEncodingNode(string dataType)
        {
            // The encoding object is named "Default Binary" in the OPC UA specification namespace,
            // while its node id lives in the Siemens namespace.
            OpcUAObjectNode result = new OpcUAObjectNode(OpcUANodeIdFactory.CreateStringNodeId(dataType.WithTypeEncodingPrefix(), "Default Binary", m_NameSpaceIndex, OpcConstants.OpcNamespaces.NamespaceIndex.OpcUaSpecificationAndDiscoveryServer), "");
            result.References.Add(new OpcUAReferenceNode(OpcConstants.UAStandard.Nodes.DataTypeEncodingType, OpcConstants.UAStandard.References.HasTypeDefinition, true));
            result.References.Add(new OpcUAReferenceNode(dataType.WithDataTypePrefix(), OpcConstants.UAStandard.References.HasEncoding.ToString(), false));
            result.ExportState = OpcConstants.ExportState.ToBeExported;
            OpcUAKnownNodes.AddUserNode(result);
            return result;
        }
        /// <summary>
        /// Walks the structure depth first. A struct registers its own type and recurses into its
        /// children. An array of structs registers its type and recurses only into the first
        /// element's children, since all elements share one type. Arrays of other types and
        /// non-struct items stop the walk, as does an item for which CheckChildrenCondition is
        /// false.
        /// </summary>
        private void DefineAndCollectDatatypesOfAllNestedStructs(IStructureItem structureItem, ExportContext exportContext)
        {
            if (!structureItem.CheckChildrenCondition())
            {
                return;
            }
            IReadOnlyList<IStructureItem> children;
            if (structureItem.DataType.IsStruct)
            {
                children = structureItem.Children;
                AddItemInDatatypeNodesForNestedStructsInArray(structureItem, exportContext);
            }
            else if (structureItem.DataType.IsArray)
            {
                if (structureItem.DataType.Array.Type.IsStruct)
                {
                    AddItemInDatatypeNodesForNestedStructsInArray(structureItem, exportContext);
                }
                else
                { return; }
                children = structureItem.Children.First().Children;
            }
            else
            { return; }
            foreach (var child in children)
            {
                DefineAndCollectDatatypesOfAllNestedStructs(child, exportContext);
            }
        }
        private void AddItemInDatatypeNodesForNestedStructsInArray(IStructureItem structureItem, ExportContext exportContext)
        {
            string datatype = structureItem.GetDataTypeNameForStructureType(false);
            // An existing standard or user data type node means the type is already defined. This
            // check prevents both duplicate nodes and duplicate queued exporters when the same
            // struct type appears more than once.
            if (GetDataTypeNode(datatype) != null)
            {
                return;
            }

            CheckAndCreateDataTypeNode(datatype, structureItem);

            // The type exporter is only queued here; it is exported later from
            // DatatypeNodesForNestedStructsInArray, using the same export context as this item.
            AbstractOpcXmlExporterTypeBase exporter = new OpcXmlExporterTypeStruct(structureItem, exportContext);
            OpcUAKnownNodes.DatatypeNodesForNestedStructsInArray.Add(exporter);
        }
        /// <summary>
        /// Searches depth first and returns true at the first item or descendant the identity
        /// service reports as LocalizedText. The namespace index it returns is not used.
        /// </summary>
        private bool HasLocalizedText(IStructureItem si)
        {
            uint nsIdx;
            if (OpcUAKnownNodes.m_IdentityService.IsLocalizedText(si, out nsIdx, true))
            {
                return true;
            }
            if (si.Children != null && si.Children.Count != 0)
            {
                foreach (var child in si.Children)
                {
                    if (HasLocalizedText(child))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Same depth-first search as HasLocalizedText, but for ByteString; returns false for an
        /// item with no matching descendants.
        /// </summary>
        private bool HasByteString(IStructureItem si)
        {
            uint nsIdx;
            if (OpcUAKnownNodes.m_IdentityService.IsByteString(si, out nsIdx))
            {
                return true;
            }
            if (si.Children != null && si.Children.Count != 0)
            {
                foreach (var child in si.Children)
                {
                    if (HasByteString(child))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Same depth-first search, but for Guid.
        /// </summary>
        private bool HasGuid(IStructureItem si)
        {
            uint nsIdx;
            if (OpcUAKnownNodes.m_IdentityService.IsGuid(si, out nsIdx))
            {
                return true;
            }
            if (si.Children != null && si.Children.Count != 0)
            {
                foreach (var child in si.Children)
                {
                    if (HasGuid(child))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Unlike the other checks, this one does not recurse: only the item itself is tested, and
        /// an array item never counts as a dynamic array here.
        /// </summary>
        private bool HasDynamicArray(IStructureItem si)
        {
            uint nsIdx;
            if (OpcUAKnownNodes.m_IdentityService.IsDynamicArray(si, out nsIdx) && !si.DataType.IsArray)
            {
                return true;
            }
            return false;
        }
    }
}
