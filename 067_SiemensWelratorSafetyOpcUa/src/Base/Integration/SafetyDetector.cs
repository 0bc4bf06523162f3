using System.Collections.Generic;
using System.Linq;
using OpcUa.Itf.Interfaces.Nodes;
using OpcUa.Itf.Interfaces.ProductExtension.Base;
using OpcUa.Itf.Interfaces.ProductExtension.OpcProject;
using Siemens.Welrator.OpcUa.Base.Types;
using Siemens.Welrator.OpcUa.BusinessLogic.Nodes;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.OpcUa.Base.Integration
{
    /// <summary>
    /// Base product specific safety detector.
    /// </summary>
    internal class SafetyDetector : AbstractDlc, ISafetyDetector
    {

        /// <summary>
        /// Private constructor: instances come only from the registry.
        /// </summary>
        private SafetyDetector()
        {
        }
        
        /// <inheritdoc />
        protected override void OnPostAttach()
        {
            // The nodeset access is registered here so that NodesetAccess below can resolve it.
            Register<INodesetAccess>("Siemens.Simatic.Safety.OpcUa.Base.NodesetAccess");
        }

        /// <summary>
        /// Null if the registered implementation is not the concrete NodesetAccess, which makes
        /// every caller throw.
        /// </summary>
        private NodesetAccess NodesetAccess => Resolve<INodesetAccess>() as NodesetAccess;

        /// <inheritdoc />
        public bool IsSafetyProvider(IDataNode node)
        {
            return SafetyObjectDetector.IsSafetyProvider(node);
        }

        /// <inheritdoc />
        public bool IsSafetyProviderParameters(UaNode uaNode)
        {
            if (NodesetAccess.IsSafetyProviderParameters(uaNode))
            {
                return true;
            }

            return false;
        }


        /// <inheritdoc />
        public bool IsSafetyRelevant(IReadOnlyDictionary<string, object> inputData)
        {
            // Throws if "nodeData" is missing; any type not matched below is treated as not
            // safety-relevant.
            var nodeData = inputData["nodeData"];
            switch (nodeData)
            {
                case UaNodeSet nodeSet:
                {
                    // The node set counts as safety-relevant when it holds at least one provider
                    // node.
                    var nodes= NodesetAccess.GetProviderNodesFromNodeSet(nodeSet, false);
                    return nodes.Any();
                }

                // Must come before the IDataNode case: a method node is judged by its whole node
                // set, not by its own id or parents.
                case UaDataNode dataNode when dataNode.IsMethod:
                {
                    var nodes =NodesetAccess.GetProviderNodesFromNodeSet(dataNode.UaNodeSet, false);
                    return nodes.Any();
                }
                case IDataNode dataNode:
                    return IsSafetyRelevantNode(dataNode);
                default:
                    return false;
            }
        }

        ///<inheritDoc />
        public bool IsSafetyRelevantNode(IDataNode node)
        {
            // The node and all its parents have been walked without finding a safety node id.
            if (node == null)
            {
                return false;
            }
            // Substring match on the safety namespace URI, so any node id embedding it qualifies.
            if (node.NodeId != null && node.NodeId.Contains("http://opcfoundation.org/UA/Safety"))
            {
                return true;
            }
            // Recursion walks up the parent chain; a parent that is not an IDataNode ends the walk
            // with false.
            return IsSafetyRelevantNode(node.Parent as IDataNode);
        }
    }
}
