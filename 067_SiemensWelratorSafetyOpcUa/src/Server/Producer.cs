/*
 * Groups a provider, its OPC UA object node and its data under one key taken from each one's node
 * id, so the three can be registered separately, in any order, and looked up together. Each Add
 * method goes through FindItem, so a key may hold only some of the parts; ProviderNodes and
 * ProviderDatas skip entries lacking theirs.
 */
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.OpcUa.Base.Types;
using System.Collections.Generic;
using System.Linq;


namespace Siemens.Welrator.Safety.OpcUa.Server
{
    public class ProviderBaseTable
    {
        /// <summary>
        /// Throws KeyNotFoundException for a node id never added, unlike the Add methods, which
        /// create entries.
        /// </summary>
        public ProviderBaseItem this[string nodeid]
        {
            get
            {
                return Table[nodeid];
            }
        }
        public IEnumerable<ProviderBaseItem> Items
        {
            get
            {
                return Table.Values;
            }
        }

        public IEnumerable<UaObject> ProviderNodes
        {
            get
            {
                return Items.Where(x => x.ProviderNode != null).Select(x => x.ProviderNode);
            }
        }

        public IEnumerable<IProviderData> ProviderDatas
        {
            get
            {
                return Items.Where(x => x.ProviderData != null).Select(x => x.ProviderData);
            }
        }

        public void Clear()
        {
            Table.Clear();
        }

        public Dictionary<string, ProviderBaseItem> Table { get; private set; } = new Dictionary<string, ProviderBaseItem>();
        public void AddProvider(IFOpcUaProvider provider)
        {
            FindItem(GetNodeId(provider.UaNodeId)).Provider = provider;
        }

        public void AddProviderNode(UaObject providerNode)
        {
           FindItem(GetNodeId(providerNode.NodeId)).ProviderNode = providerNode;
        }

        public void AddProviderData(IProviderData providerData)
        {
            FindItem(GetNodeId(providerData.UaNodeId)).ProviderData = providerData;
        }

        /// <summary>
        /// The key is the node id's ToString text, so two NodeId values share an entry only if they
        /// print the same.
        /// </summary>
        public static string GetNodeId(NodeId nodeIdBase)
        {
            return nodeIdBase.ToString();
        }

        /// <summary>
        /// Get-or-create: a missing key gets a new item holding just its NodeId, and a repeated Add
        /// for a key replaces that item's earlier value.
        /// </summary>
        private ProviderBaseItem FindItem(string nodeId)
        {
            if (!Table.ContainsKey(nodeId))
            {
                Table[nodeId] = new ProviderBaseItem() { NodeId = nodeId };
            }
            return Table[nodeId];
        }
    }

    public class ProviderBaseItem
    {
        public string NodeId { get; set; }
        public IFOpcUaProvider Provider { get; set; }
        public UaObject ProviderNode { get; set; }
        public IProviderData ProviderData { get; set; }

        public bool PassedFrameCheck { get; set; }
        public bool PassedSingleCheck { get; set; }
    }
}
