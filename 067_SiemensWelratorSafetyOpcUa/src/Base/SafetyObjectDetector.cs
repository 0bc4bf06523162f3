using System;
using System.Linq;
using OpcUa.Itf.Interfaces.Nodes;
using Siemens.Welrator.OpcUa.BusinessLogic.Nodes;
using Siemens.Welrator.OpcUa.Base.Types;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Client.List;
using UaInstance = global::Siemens.Welrator.OpcUa.BusinessLogic.Base.Types.PublicDomainExtensions.UaInstance;

namespace Siemens.Welrator.Safety.OpcUa.Base
{
    /// <summary>
    /// Recognises safety nodes by class, list type or type hierarchy in the safety namespace.
    /// </summary>
    internal static class SafetyObjectDetector
    {
        /// <summary>
        /// Checks the IDataNode is a Safety provider. IDataNodes are stored in OPC UA provider.
        /// Naming convention is kept for IDataNode.
        /// </summary>
        /// <param name="node">the node</param>
        /// <returns>true if the node represents a safety provider</returns>
        public static bool IsSafetyProvider(IDataNode node)
        {
            return IsSafetyProviderListDataNode(node) || IsSafetyProviderUaInstance(node);
        }

        /// <summary>
        /// Checks the IDataNode is the Safety provider root node in the OpcUa provider.
        /// It is the single instance node which is created with SafetyProviderList
        /// </summary>
        /// <param name="node">the node</param>
        /// <returns>true if the node represents a safety provider root node</returns>
        public static bool IsSafetyProviderListDataNode(IDataNode node)
        {
            // Both strings must match exactly, including case.
            return node is ListDataNode lNode
                   && lNode.NodeType == "Object"
                   && lNode.ListType == "SafetyProviderListType";
        }

        /// <summary>
        /// Checks if the given IDataNode represents a safety provider list node in the UA node 
        /// hierarchy in the context of a Client.
        /// </summary>
        /// <param name="node">The IDataNode to check.</param>
        /// <returns>True if the node represents a safety provider list node, false otherwise.</returns>
        public static bool IsSafetyProviderListNode(IDataNode node)
        {
            // A ListNode matches either by list type class or by default identifier.
            return node is ListNode lNode && (
                lNode.ListType is SafetyProviderListType
                || lNode.ListType?.DefaultIdentifier == "SafetyProvider"
            );
        }

        /// <summary>
        /// Checks the IDataNode is a Safety provider root node in the OpcUa provider.
        /// It is the single instance node which is created with IUaInstance.
        /// </summary>
        /// <param name="node">the node</param>
        /// <returns>true if the node represents a safety provider root node</returns>
        public static bool IsSafetyProviderUaInstance(IDataNode node)
        {
            // The node must be a UA data node backed by a concrete UaInstance; any other node is
            // not a provider.
            if (node is IUaDataNode iUaDataNode && iUaDataNode.UaInstance is UaInstance uaInstance)
            {
                return IsSafetyProvider(uaInstance);
            }
            return false;
        }

        /// <summary>
        /// Check whether the UaNode is a safety node
        /// </summary>
        /// <param name="uaNode">the node to check for</param>
        /// <returns>true, if the node is a safety node</returns>
        public static bool IsSafetyProvider(UaNode uaNode)
        {
            return IsSafetyType(uaNode, 1003);
        }

        public static bool IsSafetyProviderParameters(UaNode uaNode)
        {
            return IsSafetyType(uaNode, 1002);
        }

        public static bool IsSafetyType(UaNode uaNode, uint idValue)
        {
            // The index starts at 0 and the check below requires it to be greater than 0. A lookup
            // result of -1 or an index of 0 therefore never counts as safety.
            int globalSafetyNamespace = 0;
            var isSafetyNode = false;

            UaNodeSet nodeSet = uaNode?.ParentNodeSet;
            if (nodeSet != null)
            {
                globalSafetyNamespace = GetSafetyNamespaceIndex(nodeSet);

                if (globalSafetyNamespace > 0)
                {
                    // A match anywhere in the type chain makes a node count, so derived types are
                    // recognised too.
                    isSafetyNode = nodeSet.GetTypeChain(uaNode, 1, 256).Any(x => IsSpecificNumericNode(x.NodeId, idValue, globalSafetyNamespace));
                }
            }

            return isSafetyNode;
        }

        public static bool IsSpecificNumericNode(NodeId nodeId, uint idValue, int globalNamespace)
        {
            // The checks short-circuit in this order, so the cast to uint only runs on numeric
            // IDs.
            return nodeId != null &&
                   Equals(nodeId.IdType, NodeId.IdentifierType.Numeric) &&
                   Equals((uint)nodeId.Value, idValue) &&
                   Equals(nodeId.GlobalNSIndex, globalNamespace);
        }

        /// <summary>
        /// Calculate Safety Namespace Index
        /// </summary>
        /// <param name="nodeSet">the UA UaNodeSet</param>
        /// <returns>the global namespace index of safety namespace</returns>
        public static int GetSafetyNamespaceIndex(UaNodeSet nodeSet)
        {
            // A null node set gives -1, the same result as a namespace that wasn't found.
            int globalNamespaceIndex = nodeSet?.GlobalNamespaces.FindGlobalNamespaceIndex("http://opcfoundation.org/UA/Safety") ?? -1;

            return globalNamespaceIndex;
        }
        internal static bool IsClientSafetyProviderListContainer(IDataNode dataNode)
        {
            // This is a string match on the container subtype; a non-folder node or a missing list
            // type gives false.
            return (dataNode as ListFolderNode)?.ListType?.ContainerSubtype == "OpcUa.ClientSafetyProviderListContainer";
        }
    }
}
