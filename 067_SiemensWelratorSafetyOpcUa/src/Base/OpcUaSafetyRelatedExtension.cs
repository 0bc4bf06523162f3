using System.Collections.Generic;
using System.Linq;
using System.Text;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices.GenericBrowser.Extensions;
using Siemens.Welrator.Safety.OpcUa.Base.UI;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.OpcUa.BusinessLogic;
using Siemens.Welrator.OpcUa.BusinessLogic.Base;
using Siemens.Welrator.OpcUa.BusinessLogic.Nodes;
using Siemens.Welrator.OpcUa.Base.Types;
using Siemens.Welrator.OpcUa.BusinessLogic.Feedback;
using OpcUa.Itf.Interfaces.ProductExtension.Base;
using OpcUa.Itf.Interfaces.ProductExtension.Server.ConsistencyCheckExtension;
using OpcUa.Itf.Interfaces.Nodes;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.Safety.OpcUa.Base
{
    /// <summary>
    /// Marks safety-related OPC UA nodes and supplies their icon. Its services are registered in
    /// OnPostAttach, so the properties below resolve only after attach.
    /// </summary>
    class OpcUaSafetyRelatedExtension : AbstractDlc, IOpcUaSafetyRelatedExtension
    {
        OpcUaSafetyRelatedExtension()
        {
        }

        private IOpcUaService OpcUaService
        {
            get { return Resolve<IOpcUaService>(); }
        }

        protected override void OnPostAttach()
        {
            Register<INodesetAccess>("Siemens.Welrator.Safety.OpcUa.Base.NodesetAccess");
            Register<IOpcUaService>("Siemens.Welrator.OpcUa.BusinessLogic.Base.OpcUaServiceDlc");
        }

        private NodesetAccess NodesetAccess
        {
            get { return (NodesetAccess)Resolve<INodesetAccess>(); }
        }

        private OpcUaSafetyIcon m_OpcUaSafetyIcon = new OpcUaSafetyIcon();

        public void UpdateNodeProperties(IDataNode node)
        {
            var listDataNode = node as ListDataNode;
            // The node is switched to the safety provider list type only when detection succeeds;
            // other nodes keep their properties.
            if (IsSafetyProvider(listDataNode))
            {
                listDataNode.NodeType = "Object";
                listDataNode.HasValidDataType = true;
                listDataNode.ListType = "SafetyProviderListType";
            }
        }

        public bool IsSafetyProvider(IDataNode node)
        {
            return SafetyObjectDetector.IsSafetyProvider(node);
        }

        public bool IsSafetyProviderParameters(UaNode uaNode)
        {
            if (NodesetAccess.IsSafetyProviderParameters(uaNode))
            {
                return true;
            }

            return false;
        }

        public void GetObjectNodesAction(IReadOnlyDictionary<string, object> inputData, out IReadOnlyDictionary<string, object> outputData)
        {
            IFeedbackResult result = null;
            // Result stays null when no node is a safety provider. Several providers still give a
            // single redraw request.
            foreach (ListDataNode node in inputData["Nodes"] as List<ListDataNode>)
            {
                if (IsSafetyProvider(node))
                {
                    result = new FeedbackResult(FeedbackResult.Options.RedrawTreeView, null);
                }
            }

            outputData = new Dictionary<string, object> { { "Result", result } };
        }

        /// <summary>
        /// The order of checks matters: a whole nodeset is checked first, and a method node is
        /// judged by the nodeset it belongs to. Only other data nodes are judged by their own
        /// namespace.
        /// </summary>
        public bool IsSafetyRelevant(IReadOnlyDictionary<string, object> inputData)
        {
            var nodeData = inputData["nodeData"];
            var uaNodeSet = nodeData as UaNodeSet;
            if (uaNodeSet != null)
            {
                return NodesetAccess.GetProviderNodesFromNodeSet(uaNodeSet, false).Any();
            }

            var uaDataNode = nodeData as UaDataNode;
            if (uaDataNode != null && uaDataNode.IsMethod)
            {
                return NodesetAccess.GetProviderNodesFromNodeSet((UaNodeSet)uaDataNode.UaNodeSet, false).Any();
            }

            var dataNode = nodeData as IDataNode;
            return dataNode != null && IsSafetyRelevantNode(dataNode);
        }

        /// <summary>
        /// Walks up through the parents until a NodeId in the OPC UA Safety namespace is found. A
        /// null node or a parent that is not an IDataNode ends the walk with false.
        /// </summary>
        private bool IsSafetyRelevantNode(IDataNode node)
        {
            if (node == null)
            {
                return false;
            }

            if (node.NodeId != null && node.NodeId.Contains("http://opcfoundation.org/UA/Safety"))
            {
                return true;
            }

            var parent = node.Parent as IDataNode;
            return IsSafetyRelevantNode(parent);
        }

        public bool TryGetSafetyIcon(IReadOnlyDictionary<string, object> inputData, out IReadOnlyDictionary<string, object> outputData)
        {
            var browsable = inputData["nodeData"] as IBrowsable;
            if (browsable != null)
            {
                var node = browsable.GetService<IDataNode>();
                if (IsSafetyRelevantNode(node))
                {
                    // Only the image resource, the second tuple item, is passed on under
                    // "rowImageResource".
                    var imageResource = m_OpcUaSafetyIcon.GetImageResource(node).Item2;
                    outputData = new Dictionary<string, object> { { "rowImageResource", imageResource } };
                    return true;
                }
            }

            // Returns false with null output for a non-browsable input or a node outside the
            // safety namespace.
            outputData = null;
            return false;
        }

        public StringBuilder GetHighestLevelMessage(OpcUaNodeConsistencyCheckResult result)
        {
            var messageString = new StringBuilder();
            // With no description the builder comes back empty, so callers can always append it.
            if (result.HighestLevelEditorErrorWarningDescriptions == null)
            {
                return messageString;
            }

            return messageString.AppendLine((string)result.HighestLevelEditorErrorWarningDescriptions);
        }
    }
}
