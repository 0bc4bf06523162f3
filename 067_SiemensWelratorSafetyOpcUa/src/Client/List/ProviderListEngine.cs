/*
 * Marks safety provider nodes for the OPC UA client browser, using the safety detector registered
 * in OnPostAttach. GetObjectNodesAction returns an Invalid feedback result under "Result" if any
 * input node is a safety provider, and null otherwise. UpdateNodeProperties turns a safety
 * provider node into an Object node with a valid data type, assigned to the safety provider list
 * type.
 */
using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using OpcUa.Itf.Feedback;
using OpcUa.Itf.Interfaces.Nodes;
using Siemens.Welrator.OpcUa.BusinessLogic;
using Serializer = Siemens.Welrator.OpcUa.BusinessLogic.Feedback.FeedbackResult;
using Siemens.Welrator.OpcUa.BusinessLogic.Feedback;
using Siemens.Welrator.OpcUa.BusinessLogic.Nodes;
using Siemens.Welrator.Safety.Interface;
using OpcUa.Itf.Interfaces.ProductExtension.Base;
using OpcUa.Itf.Interfaces.ProductExtension.Client;
using ListDataNode = global::Siemens.Welrator.OpcUa.Base.Types.ListDataNode;

namespace Siemens.Welrator.Safety.OpcUa.Client.List
{
    internal class ProviderListEngine : AbstractDlc, IProviderListEngine
    {
        private ISafetyDetector SafetyDetector => Resolve<ISafetyDetector>();

        private ProviderListEngine()
        {
        }

        protected override void OnPostAttach()
        {
            Register<ISafetyDetector>("Siemens.Simatic.Safety.OpcUa.Base.Integration.SafetyDetector");
        }

        public void GetObjectNodesAction(IReadOnlyDictionary<string, object> inputData, out IReadOnlyDictionary<string, object> outputData)
        {
            IFeedbackResult result = null;
            List<ListDataNode> nodes = inputData["Nodes"] as List<ListDataNode>;
            // The loop does not stop at the first match; a later match only replaces the result
            // with another equal Invalid result.
            foreach (var node in nodes)
            {
                if (SafetyDetector.IsSafetyProvider(node))
                {
                    result = new Serializer(Serializer.Options.Invalid);
                }
            }

            outputData = new Dictionary<string, object>()
            {
                {"Result", result }
            };
        }

        public void UpdateNodeProperties(IDataNode node)
        {
            var listDataNode = node as ListDataNode;
            if (SafetyDetector.IsSafetyProvider(listDataNode))
            {
                listDataNode.NodeType = "Object";
                listDataNode.HasValidDataType = true;
                // nameof yields "SafetyProviderListType", so renaming that class changes the
                // stored list type text.
                listDataNode.ListType = nameof(SafetyProviderListType);
            }
        }
    }
}
