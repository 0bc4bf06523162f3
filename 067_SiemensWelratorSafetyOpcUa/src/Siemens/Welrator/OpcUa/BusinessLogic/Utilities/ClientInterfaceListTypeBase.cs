using System;
using System.Collections.Generic;
using System.Drawing;
using OpcUa.Itf.Feedback;
using OpcUa.Itf.Interfaces.Nodes;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.OpcUa.BusinessLogic.Utilities
{
    /// <summary>
    /// A kind of node list of an OPC UA client interface: its names, command, icon, limits and the
    /// rules which nodes it takes; each list type gives them.
    /// </summary>
    public abstract class ClientInterfaceListTypeBase
    {
        public abstract string DefaultIdentifier { get; }

        public abstract string AddCommandId { get; }

        public abstract FeedbackMessageCode MaxNumberOfNodesMessageCode { get; }

        public abstract string ListDataName { get; set; }

        public abstract MultiLanguageString ListDataNameML { get; }

        public abstract MultiLanguageString AddCommandDescription { get; }

        public abstract MultiLanguageString FolderListNodeName { get; }

        public abstract string ContainerSubtype { get; }

        public abstract string Subtype { get; }

        public abstract string ConfigDbName { get; }

        public abstract Icon IconListSmall { get; }

        public abstract ClientInterfaceListTypeBehavior Behavior { get; }

        /// <summary>
        /// The most nodes one list of this type holds.
        /// </summary>
        public int MaxNumberOfNodes { get; protected set; }

        /// <summary>
        /// The most lists of this type one client interface holds.
        /// </summary>
        public int MaxNumberOfNodeListsPerListType { get; protected set; }

        public abstract bool IsNodeOfInterest(IDataNode node);

        /// <summary>
        /// Null when the node may stand in a list of this type, else the message why not.
        /// </summary>
        public abstract FeedbackMessageCode IsNodeValid(IDataNode node);

        public abstract IEnumerable<Func<IDataNode, FeedbackArgs>> Checks { get; }

        public abstract IDataNode RetrieveNodeForUdt(IDataNode node);

        public abstract IEnumerable<IDataNode> GetRelevantChildrenForObject(IDataNode objectNode);
    }
}
