/*
 * Exposes node-set operations through INodesetAccess: it finds a uniquely named node by reference
 * and browse name, reads a variable's single value as a typed result, builds a tree of structure
 * type mappings from data type definitions, and attaches or removes mapping extensions on method
 * and variable nodes. Lookup outcomes come back as status enums rather than exceptions, while most
 * public methods reject a null node or mapping with ArgumentNullException. TryGetParameter chains
 * TryGetSingleNode and then TryGetSingleValue, and hands both statuses to a callback. Safety
 * provider checks are passed on to SafetyObjectDetector. The class keeps no fields, so each call
 * works only on the nodes passed in.
 */
using OpcUa.Itf.Interfaces.Nodes;
using OpcUa.Itf.Interfaces.ProductExtension.Server.MappingExtension;
using OpcUa.Itf.Interfaces.PublicDomainObjects;
using Siemens.Welrator.OpcUa.Base.PublicDomainExtensions;
using Siemens.Welrator.OpcUa.Base.Types;
using Siemens.Welrator.OpcUa.Base.Types.Exceptions;
using Siemens.Welrator.OpcUa.BusinessLogic.Base.Types.PublicDomainExtensions;
using Siemens.Welrator.OpcUa.BusinessLogic.PublicDomainObjects;
using Siemens.Welrator.OpcUa.UserManagement.Base.Types;
using Siemens.Welrator.Safety.Common;
using Siemens.Welrator.Safety.Common.Log;
using Siemens.Welrator.Safety.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.OpcUa.Base
{
    /// <summary>
    /// The OPC-UA specific implementation of <see cref="INodesetAccess" /> interface.
    /// This NodesetAccess provides bridge between domain-specific functionality
    /// and product-specific implementation.
    /// </summary>
    public class NodesetAccess : AbstractDlc, INodesetAccess
    {
        /// <summary>
        /// The constructor is private, so no code outside the class can create an instance with
        /// new.
        /// </summary>
        private NodesetAccess()
        {
        }

        #region Overrides of AbstractDlc

        /// <summary>
        /// Attaching needs no extra setup, because the class keeps no state to initialise.
        /// </summary>
        protected override void OnPostAttach()
        {
        }

        #endregion Overrides of AbstractDlc

        #region General parameter operations

        /// <summary>
        /// Looks up a property (a HasProperty reference) with the given name and namespace under
        /// parametersNode, then reads its one value as T. The callback always gets both statuses. A
        /// null parametersNode gives InvalidInstance, and any node failure sets the value status to
        /// InvalidStatus without reading. The variable argument is null when the found node is not
        /// a UaVariable, and value stays default(T) unless reading succeeded. A null callback means
        /// nothing is reported.
        /// </summary>
        public void TryGetParameter<T>(UaNode parametersNode, string name, string namespaceUri, Action<OpcUaNodeAccessStatus, OpcUaVariableValueStatus, UaVariable, T> statusAction)
        {
            T value = default;
            UaNode node = null;

            // The lookup uses the node set that owns parametersNode.
            OpcUaNodeAccessStatus nodeStatus = parametersNode == null ? OpcUaNodeAccessStatus.InvalidInstance : TryGetSingleNode(parametersNode.ParentNodeSet, parametersNode, name, namespaceUri, UaReference.HasProperty, out node);
            // A found node that is not a UaVariable becomes null through the as cast, and
            // TryGetSingleValue then returns InvalidStatus.
            OpcUaVariableValueStatus valueStatus = nodeStatus == OpcUaNodeAccessStatus.Success ? TryGetSingleValue<T>(node as UaVariable, out value) : OpcUaVariableValueStatus.InvalidStatus;

            statusAction?.Invoke(nodeStatus, valueStatus, node as UaVariable, value);
        }

        /// <summary>
        /// Searches the method's output arguments for one named argumentName with a non-null
        /// DataTypeId. The result is InvalidStatus when the method is null, methodStatus is not
        /// Success, nothing matches, or the match lacks a resolved DataType or node set. It is
        /// MultipleValues when the name matches more than once, and InvalidArgument when the type
        /// is not a structure. Only on Success are the mapping and data type filled; otherwise the
        /// mapping is the CreateDefault value and the data type is null.
        /// </summary>
        public (OpcUaVariableValueStatus arguActDataTypeStatus, OpcUaStructuredDataType variableMapping, UaDataType methodArgDataType) TryGetMethodArgumentDataType(OpcUaNodeAccessStatus methodStatus, UaMethod method, string argumentName)
        {
            OpcUaVariableValueStatus status = OpcUaVariableValueStatus.InvalidStatus;
            OpcUaStructuredDataType variableMapping = OpcUaStructuredDataType.CreateDefault();
            UaDataType methodArgDataType = null;

            if (method != null && methodStatus == OpcUaNodeAccessStatus.Success)
            {
                UaVariable outputArgsVariable = method.GetOutputArguments();
                // A null output-arguments variable or argument list leaves args null, which is
                // treated like no match.
                List<Argument> args = outputArgsVariable?.Arguments?.Where(a => a.DataTypeId != null).Where(a => a.Name == argumentName).ToList();
                if (args == null || args.Count <= 0)
                {
                    status = OpcUaVariableValueStatus.InvalidStatus;
                }
                else if (args.Count > 1)
                {
                    status = OpcUaVariableValueStatus.MultipleValues;
                }
                else
                {
                    Argument argument = args[0];

                    if (argument.DataType == null || argument.ParentNodeSet == null)
                    {
                        status = OpcUaVariableValueStatus.InvalidStatus;
                    }
                    else if (argument.DataType != null && argument.DataType.IsStructure)
                    {
                        methodArgDataType = argument.DataType;
                        // The root of the mapping tree takes the data type's browse name as its
                        // parameter name.
                        variableMapping = CreateStructureType(argument.DataType.BrowseName.Name, argument.DataType, argument.ParentNodeSet);
                        status = OpcUaVariableValueStatus.Success;
                    }
                    else
                    {
                        status = OpcUaVariableValueStatus.InvalidArgument;
                    }
                }
            }

            return (status, variableMapping, methodArgDataType);
        }

        /// <summary>
        /// Builds a mapping tree for a structure type. The root records fieldName, the configured
        /// type id, the runtime id resolved by GetRuntimeNodeId and the abstract flag. Each
        /// definition field with a DataTypeId becomes a child, and structure fields recurse. Fields
        /// with a null DataTypeId are skipped, and a type with no definition or fields gives a root
        /// with no children. The root's ArrayDimensions is not set here. It throws on a null data
        /// type or node set.
        /// </summary>
        public OpcUaStructuredDataType CreateStructureType(string fieldName, UaDataType dataType, UaNodeSet uaNodeSet)
        {
            _ = dataType ?? throw new ArgumentNullException(nameof(dataType));
            _ = uaNodeSet ?? throw new ArgumentNullException(nameof(uaNodeSet));

            OpcUaStructuredDataType typemapping = new OpcUaStructuredDataType();
            typemapping.ParameterName = fieldName;
            typemapping.ConfiguredTypeId = dataType.NodeId;
            typemapping.RuntimeTypeId = GetRuntimeNodeId(dataType.NodeId, uaNodeSet);
            typemapping.IsAbstract = dataType.IsAbstract;

            // OfType drops definition fields that are not UaStructField.
            IEnumerable<UaStructField> structureFields = dataType.Definition?.Fields?.OfType<UaStructField>().Where(t => t.DataTypeId != null);
            if (structureFields == null)
            {
                structureFields = Enumerable.Empty<UaStructField>();
            }

            foreach (var structField in structureFields)
            {
                OpcUaStructuredDataType structuredDataType;

                // Structured fields recurse with the same node set, so nesting depth follows the
                // type definitions. A non-structured field takes its ids from its DataTypeId, so a
                // field whose DataType is not resolved in the node set is kept.
                if (structField.DataType?.IsStructure == true)
                {
                    structuredDataType = CreateStructureType(structField.Name, structField.DataType, uaNodeSet);
                }
                else
                {
                    structuredDataType = new OpcUaStructuredDataType();
                    structuredDataType.ParameterName = structField.Name;
                    structuredDataType.ConfiguredTypeId = structField.DataTypeId;
                    structuredDataType.RuntimeTypeId = GetRuntimeNodeId(structField.DataTypeId, uaNodeSet);
                    structuredDataType.IsAbstract = structField.DataType?.IsAbstract == true;
                    // ToList gives each child mapping its own list of dimensions.
                    structuredDataType.ArrayDimensions = structField.ArrayDimensions.ToList();
                }

                // Children keep the order of the fields in the type definition.
                typemapping.Children.Add(structuredDataType);
            }

            return typemapping;
        }

        /// <summary>
        /// Walks up the supertype chain from nodeId, looking each id up in nodeSet, and stops at
        /// the first id that IsBuiltInNodeId accepts. An id that IsEnumerationNodeId accepts is
        /// replaced by standard numeric id 6. If a lookup fails or the chain ends without a
        /// supertype, the result is null. Example: a custom type whose supertype is another custom
        /// type, whose supertype is numeric id 10 in namespace 0, returns that id 10. A chain that
        /// reaches numeric id 29 returns id 6.
        /// </summary>
        private NodeId GetRuntimeNodeId(NodeId nodeId, UaNodeSet nodeSet)
        {
            while (nodeId != null)
            {
                // The built-in test runs first, so an id in the 1 to 25 range is returned
                // unchanged without any lookup.
                if (IsBuiltInNodeId(nodeId))
                {
                    break;
                }

                if (IsEnumerationNodeId(nodeId))
                {
                    nodeId = NodeId.StandardNumericId(6);
                    break;
                }

                var node = nodeSet.Lookup(nodeId, true);
                nodeId = node?.SuperNodeId;
            }

            return nodeId;
        }

        /// <summary>
        /// Only the numeric id 29 in global namespace index 0 matches; string, GUID and
        /// other-namespace ids never do.
        /// </summary>
        private bool IsEnumerationNodeId(NodeId nodeId)
        {
            return nodeId != null &&
                nodeId.GlobalNSIndex == 0 &&
                nodeId.IdType == NodeId.IdentifierType.Numeric &&
                (uint)nodeId.Value == 29;
        }

        /// <summary>
        /// Only numeric ids 1 to 25 inclusive in global namespace index 0 match.
        /// </summary>
        private bool IsBuiltInNodeId(NodeId nodeId)
        {
            return nodeId != null &&
                nodeId.GlobalNSIndex == 0 &&
                nodeId.IdType == NodeId.IdentifierType.Numeric &&
                (uint)nodeId.Value >= 1 && (uint)nodeId.Value <= 25;
        }

        /// <summary>
        /// Follows the references of type refNodeId from startNode and resolves each target in
        /// uaNodeSet. It keeps targets whose browse name equals name and whose namespace index
        /// equals the index of namespaceUri in the node set's global namespaces. An unknown URI
        /// returns NamespaceUriNotFound before any reference is walked. CheckCardinality turns the
        /// matches into the status: none gives InvalidInstance, more than one gives
        /// MultipleBrownPaths, and exactly one gives Success with foundNode set. Targets that do
        /// not resolve are dropped.
        /// </summary>
        public OpcUaNodeAccessStatus TryGetSingleNode(UaNodeSet uaNodeSet, UaNode startNode, string name, string namespaceUri, NodeId refNodeId, out UaNode foundNode)
        {
            _ = uaNodeSet ?? throw new ArgumentNullException(nameof(uaNodeSet));
            _ = startNode ?? throw new ArgumentNullException(nameof(startNode));
            _ = name ?? throw new ArgumentNullException(nameof(name));

            foundNode = null;

            int namespaceIndex = uaNodeSet.GlobalNamespaces.FindGlobalNamespaceIndex(namespaceUri);
            if (namespaceIndex == -1)
            {
                return OpcUaNodeAccessStatus.NamespaceUriNotFound;
            }

            // Null targets are filtered out here, so CheckCardinality never returns NodeNotFound
            // for this caller.
            List<UaNode> foundNodes = startNode
                .FindReferences(refNodeId)
                .Select(t => uaNodeSet.Lookup(t.RefNodeId, true))
                .Where(n => n != null && n.BrowseName != null && Equals(n.BrowseName.Name, name) && Equals(n.BrowseName.NamespaceIndex, namespaceIndex))
                .ToList();

            return CheckCardinality(foundNodes, out foundNode);
        }

        /// <summary>
        /// Returns Success only for a collection holding exactly one non-null entry, and foundNode
        /// stays null in every other case. A null or empty collection gives InvalidInstance.
        /// </summary>
        private OpcUaNodeAccessStatus CheckCardinality(ICollection<UaNode> foundNodes, out UaNode foundNode)
        {
            foundNode = null;

            if (foundNodes == null)
            {
                return OpcUaNodeAccessStatus.InvalidInstance;
            }

            if (foundNodes.Count < 1)
            {
                return OpcUaNodeAccessStatus.InvalidInstance;
            }

            if (foundNodes.Count > 1)
            {
                return OpcUaNodeAccessStatus.MultipleBrownPaths;
            }

            // This is reached only with exactly one entry, so NodeNotFound means that single entry
            // is null.
            foundNode = foundNodes.FirstOrDefault();
            if (foundNode == null)
            {
                return OpcUaNodeAccessStatus.NodeNotFound;
            }

            return OpcUaNodeAccessStatus.Success;
        }

        /// <summary>
        /// A variable counts as having a value only when Values holds exactly one entry. A null
        /// variable, null Values or an empty list gives InvalidStatus, and two or more entries give
        /// MultipleValues. On Success, variant is the one stored entry.
        /// </summary>
        public OpcUaVariableValueStatus TryGetSingleValue(UaVariable startNode, out Variant variant)
        {
            variant = null;

            if (startNode == null || startNode.Values == null)
            {
                return OpcUaVariableValueStatus.InvalidStatus;
            }

            if (startNode.Values.Count < 1)
            {
                return OpcUaVariableValueStatus.InvalidStatus;
            }

            if (startNode.Values.Count > 1)
            {
                return OpcUaVariableValueStatus.MultipleValues;
            }

            variant = startNode.Values.FirstOrDefault();

            return OpcUaVariableValueStatus.Success;
        }

        /// <summary>
        /// Uses a plain is T type test with no conversion, so a stored int requested as long gives
        /// InvalidArgument. A null Value also fails the test, so it gives InvalidArgument even for
        /// a reference or nullable T.
        /// </summary>
        public OpcUaVariableValueStatus TryGetSingleValue<T>(UaVariable startNode, out T value)
        {
            value = default(T);
            OpcUaVariableValueStatus status = TryGetSingleValue(startNode, out Variant variant);
            if (status != OpcUaVariableValueStatus.Success)
            {
                return status;
            }

            T t;
            if (variant.Value is T)
            {
                t = (T)variant.Value;
            }
            else
            {
                return OpcUaVariableValueStatus.InvalidArgument;
            }

            value = t;
            return OpcUaVariableValueStatus.Success;
        }

        /// <summary>
        /// Supports only IOpcSpecificMapping, which is wrapped in an adapter carrying the node's
        /// display id and registered on the node's node set. A null node is rejected through
        /// ClearMapping, after the mapping check.
        /// </summary>
        public void SetMapping(UaMethod node, IOpcUaMapping mapping)
        {
            if (mapping == null)
            {
                throw new ArgumentNullException(nameof(mapping));
            }

            // Clearing runs before the type check, so an unsupported mapping type still removes
            // the earlier registration before NotImplementedException is thrown.
            ClearMapping(node);

            if (mapping is IOpcSpecificMapping opcMapping)
            {
                var specializedAdapter = new SimaticExtensionProductSpecificInformationAdapter(opcMapping, GetDisplayId(node));
                node.ParentNodeSet.RegisterSimaticExtension(node, specializedAdapter);
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Uses the same local-data unregistration as the overload for variables.
        /// </summary>
        public void ClearMapping(UaMethod node)
        {
            if (node == null)
            {
                throw new ArgumentNullException(nameof(node));
            }

            node.ParentNodeSet.UnregisterLocalDataSimaticExtension(node);
        }
        #endregion General parameter operations

        /// <summary>
        /// Formats the node id with the URI of its global namespace, and uses "Unknown" when the
        /// index has no namespace entry.
        /// </summary>
        private string GetDisplayId(UaInstance node)
        {
            string namespaceUri = node.ParentNodeSet.GlobalNamespaces.FindGlobalNamespace(node.NodeId.GlobalNSIndex)?.Name;
            return node.NodeId.DisplayId(namespaceUri ?? "Unknown");
        }

        #region variable parameter operations

        /// <summary>
        /// Supports OpcUaDefaultMapping and any subclass, since the check uses is; it registers
        /// mapping.Value as local data. Other mapping types throw, but only after the earlier
        /// registration has been cleared.
        /// </summary>
        public void SetMapping(UaVariable node, IOpcUaMapping mapping)
        {
            if (node == null)
            {
                throw new ArgumentNullException(nameof(node));
            }

            if (mapping == null)
            {
                throw new ArgumentNullException(nameof(mapping));
            }

            ClearMapping(node);

            if (mapping is OpcUaDefaultMapping)
            {
                node.ParentNodeSet.RegisterLocalDataSimaticExtension(node, mapping.Value);
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        public void ClearMapping(UaVariable node)
        {
            if (node == null)
            {
                throw new ArgumentNullException(nameof(node));
            }

            node.ParentNodeSet.UnregisterLocalDataSimaticExtension(node);
        }

        /// <summary>
        /// After this call, TryGetSingleValue reports InvalidStatus until a value is added.
        /// </summary>
        public void ClearValues(UaVariable node)
        {
            if (node == null)
            {
                throw new ArgumentNullException(nameof(node));
            }

            node.Values.Clear();
        }

        /// <summary>
        /// Values are appended, so a second AddValue makes TryGetSingleValue report MultipleValues.
        /// To replace a value, call ClearValues first.
        /// </summary>
        public void AddValue(UaVariable node, Variant value)
        {
            if (node == null)
            {
                throw new ArgumentNullException(nameof(node));
            }

            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            node.Values.Add(value);
        }
        #endregion variable parameter operations


        /// <summary>
        /// Looks only at extension entries marked as local data representation. No entries or a
        /// null list gives NoMappingFound, and more than one gives MultipleMappings. A single entry
        /// with empty ExtensionData also gives NoMappingFound. An entry that is not
        /// product-specific information, or whose mapping is not IOpcSpecificMapping, gives
        /// InvalidMappingType.
        /// </summary>
        public OpcUaMappingStatus TryGetMapping(UaObject node, out IOpcSpecificMapping mapping)
        {
            if (node == null)
            {
                throw new ArgumentNullException(nameof(node));
            }

            mapping = null;

            var localMappingExtensions = node.SimaticExtensionInformation?.Where(t => t.IsLocalDataRepresentation).ToList();
            if (localMappingExtensions == null || !localMappingExtensions.Any())
            {
                return OpcUaMappingStatus.NoMappingFound;
            }

            if (localMappingExtensions.Count() > 1)
            {
                return OpcUaMappingStatus.MultipleMappings;
            }

            var property = localMappingExtensions.Single();
            if (string.IsNullOrEmpty(property.ExtensionData))
            {
                return OpcUaMappingStatus.NoMappingFound;
            }

            if (property is ISimaticExtensionProductSpecificInformation opcProperty)
            {
                mapping = opcProperty.OpcUaMapping as IOpcSpecificMapping;
            }

            if (mapping == null)
            {
                return OpcUaMappingStatus.InvalidMappingType;
            }

            return OpcUaMappingStatus.Success;
        }

        /// <summary>
        /// Resolves the target of the type definition reference in the node's own node set, and
        /// returns false when the node is null or nothing is found.
        /// </summary>
        public bool TryGetTypeDefinition(UaNode node, out UaNode type)
        {
            var refNodeId = node?.TypeDefinitionRef?.RefNodeId;
            type = node?.ParentNodeSet.Lookup(refNodeId, true);
            return type != null;
        }
        /// <summary>
        /// Returns false when the node or its SuperNodeId is null, or when the lookup finds
        /// nothing.
        /// </summary>
        public bool TryGetSuperNode(UaNode node, out UaNode superNode)
        {
            superNode = null;
            if (node != null && node.SuperNodeId != null)
            {
                superNode = node?.ParentNodeSet?.Lookup(node.SuperNodeId, true);
            }

            return superNode != null;
        }

        /// <summary>
        /// Only UaInstance nodes carry a parent id, so any other node gives false.
        /// </summary>
        public bool TryGetParentNode(UaNode uaNode, out UaNode parentNode)
        {
            parentNode = null;
            if (uaNode is UaInstance instance)
            {
                parentNode = uaNode?.ParentNodeSet?.Lookup(instance.UaParentId, true);
            }

            return parentNode != null;
        }

        /// <summary>
        /// Finds the namespace entry for the global namespace index of the node's id.
        /// </summary>
        private Siemens.Welrator.OpcUa.Base.Types.UaNamespaces.UaNamespaceUsage GetGlobalNamespace(UaNode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException(nameof(node));
            }

            return node.ParentNodeSet.GlobalNamespaces.FindGlobalNamespace(node.NodeId.GlobalNSIndex);
        }

        /// <summary>
        /// Returns the Name of the namespace entry found by GetGlobalNamespace.
        /// </summary>
        public string GetNamespaceUri(UaNode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException(nameof(node));
            }

            var matchingNamespace = GetGlobalNamespace(node);

            return matchingNamespace.Name;
        }

        /// <summary>
        /// These three checks pass the node straight to SafetyObjectDetector.
        /// </summary>
        public bool IsSafetyProvider(UaNode uaNode)
        {
            return SafetyObjectDetector.IsSafetyProvider(uaNode);
        }

        public bool IsSafetyProviderParameters(UaNode uaNode)
        {
            return SafetyObjectDetector.IsSafetyProviderParameters(uaNode);
        }

        public bool IsSafetyProvider(IDataNode dataNode)
        {
            return SafetyObjectDetector.IsSafetyProviderUaInstance(dataNode);
        }

        /// <summary>
        /// Provides safety UaNodes from NodeSet
        /// </summary>
        public IEnumerable<UaObject> GetProviderNodesFromNodeSet(UaNodeSet nodeSet, bool ignoreFilter = false)
        {
            // A null node set gives an empty sequence rather than an exception.
            if (nodeSet == null)
            {
                return Enumerable.Empty<UaObject>();
            }

            // The safety namespace index is read once and captured by the query below.
            int globalNamespaceIndex = SafetyObjectDetector.GetSafetyNamespaceIndex(nodeSet);

            // The query is deferred, so it runs again on each enumeration. It keeps roots whose id
            // is numeric 5002 in the safety namespace, follows their Organizes references,
            // resolves the targets, and returns the UaObject nodes that pass IsSafetyProvider.
            return nodeSet
                .GetRoots(ignoreFilter)
                .Where(n => SafetyObjectDetector.IsSpecificNumericNode(n.NodeId, 5002u, globalNamespaceIndex))
                .SelectMany(x => x.FindReferences(UaReference.Organizes))
                .Where(x => x != null)
                .Select(x => nodeSet.Lookup(x.RefNodeId, true))
                .OfType<UaObject>()
                .Where(x => IsSafetyProvider(x));
        }
    }
}
