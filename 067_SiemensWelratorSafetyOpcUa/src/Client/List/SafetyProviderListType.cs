/*
 * Defines the safety provider list type as a singleton that the other client code compares by
 * reference. It supplies identifiers, subtypes, localized names, an icon and the limits for the
 * list. It decides node membership through SafetyObjectDetector, and its Behavior reports the list
 * as a consumer list. For UDT and child lookups only the child named "ReadSafetyData" counts.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Siemens.Welrator.OpcUa.BusinessLogic.Nodes;
using Siemens.Automation.Basics;
using Siemens.Welrator.OpcUa.BusinessLogic;
using Access = System.Linq.Expressions.Expression<System.Func<string>>;
using Siemens.Welrator.Safety.OpcUa.Client.ProviderListType.Resources;
using Siemens.Welrator.OpcUa.BusinessLogic.Utilities;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.Feedback;
using Siemens.Welrator.OpcUa.Base.Nodes;
using OpcUa.Itf.Feedback;
using OpcUa.Itf.Interfaces.ListTypes;
using OpcUa.Itf.Interfaces.Nodes;
using ListDataNode = global::Siemens.Welrator.OpcUa.Base.Types.ListDataNode;



namespace Siemens.Welrator.Safety.OpcUa.Client.List
{
    public class SafetyProviderListType : ClientInterfaceListTypeBase, IClientInterfaceListType
    {

        public override string DefaultIdentifier => "SafetyProvider";

        public override string AddCommandId => "Siemens.Simatic.OpcUa.BusinessLogic.CommandHandling.AddNewClientSafetyProviderList";

        //Limits
        public override FeedbackMessageCode MaxNumberOfNodesMessageCode { get; } =
            new FeedbackMessageCode("OpcFeedback", OpcFeedbackMessage.S7FOPC_ClientInterface_MaxNumberOfNodesSafetyProviderList.ToString(), "InvalidNode_title");

        //Contalier
        public override string ListDataName { get; set; } = ProviderList.SafetyProviderListName;
        /// <summary>
        /// Each of these properties loads a fresh multi-language string from the ProviderList
        /// resources on every access.
        /// </summary>
        public override MultiLanguageString ListDataNameML => MultiLanguage.Load((Access)(() => ProviderList.SafetyProviderListName));
        public override MultiLanguageString AddCommandDescription => MultiLanguage.Load((Access)(() => ProviderList.AddNewSafetyProviderList));
        public override MultiLanguageString FolderListNodeName => MultiLanguage.Load((Access)(() => ProviderList.SafetyProviderLists));
        public override string ContainerSubtype => "OpcUa.ClientSafetyProviderListContainer";

        //ListType
        public override string Subtype => "OpcUa.ClientSafetyProviderList";
        public override string ConfigDbName => "SafetyProviderLists";
        /// <summary>
        /// Creates a new 16×16 Icon from the resource on every read.
        /// </summary>
        public override Icon IconListSmall => new Icon(ProviderList.ICO_PE_OPC_UA_SafetyProviderList_Small, 16, 16);

        private SafetyProviderListType()
        {
            // At most 64 nodes per list, and only one list of this type per client interface.
            MaxNumberOfNodes = 64;
            MaxNumberOfNodeListsPerListType = 1; //By Definition
        }
        /// <summary>
        /// Shared instance; the private constructor keeps it the only one.
        /// </summary>
        public static SafetyProviderListType Instance { get; } = new SafetyProviderListType();


        public override ClientInterfaceListTypeBehavior Behavior => ClientInterfaceListTypeBehavior.ConsumerList;

        public override bool IsNodeOfInterest(IDataNode node)
        {
            return SafetyObjectDetector.IsSafetyProvider(node);
        }

        public override FeedbackMessageCode IsNodeValid(IDataNode node)
        {
            // Returns null for a valid node. A null node or one that is not a safety provider gets
            // the invalid-node message code.
            FeedbackMessageCode result = null;
            if (node == null || !SafetyObjectDetector.IsSafetyProvider(node))
            {
                result = new FeedbackMessageCode("OpcFeedback", OpcFeedbackMessage.S7FOPC_ClientInterface_NodeInvalidForSafetyProviderList.ToString(), "InvalidNode_title");
            }
            return result;
        }


        /// <summary>
        /// No extra per-node checks beyond IsNodeValid.
        /// </summary>
        public override IEnumerable<Func<IDataNode, FeedbackArgs>> Checks => Enumerable.Empty<Func<IDataNode, FeedbackArgs>>();

        public override IDataNode RetrieveNodeForUdt(IDataNode node)
        {
            // For a ListDataNode, returns its first child named "ReadSafetyData", or null if there
            // is none. Any other node is returned unchanged.
            return node is ListDataNode ? (node as ListDataNode).Children.Where(child => child.NodeName == "ReadSafetyData").FirstOrDefault() : node;
        }

        public override IEnumerable<IDataNode> GetRelevantChildrenForObject(IDataNode objectNode)
        {
            // Returns null rather than an empty sequence when objectNode is null.
            return objectNode?.EvaluateChildren()
                .Where(child => child.GetPropertyValue("NodeName") == "ReadSafetyData");
        }
    }
}
