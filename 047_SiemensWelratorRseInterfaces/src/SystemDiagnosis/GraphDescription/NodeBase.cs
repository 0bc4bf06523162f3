using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Siemens.Welrator.SystemDiagnosis.GraphDescription
{
    /// <summary>
    /// A node of the system diagnosis graph (a station, module or submodule of the hardware): its address in the
    /// rack, its parameters and logical addresses, and the nodes below it.
    /// </summary>
    public class NodeBase
    {
        private readonly List<NodeBase> m_ChildNodes = new List<NodeBase>();
        private readonly List<InstanceParameter> m_InstanceParameters = new List<InstanceParameter>();

        public string Name { get; set; }

        /// <summary>The node's number in the graph (its diagnosis id).</summary>
        public ushort DnnId { get; set; }

        public GeoAddress GeoAddress { get; set; }

        public NodeParameters NodeParameters { get; set; }

        public ReadOnlyCollection<NodeBase> ChildNodes => m_ChildNodes.AsReadOnly();

        public LogicalAddressList LogicalAddressList { get; set; }

        /// <summary>What the node tells of its channels and signals.</summary>
        public LogicalAddressInfo LogicalAddressInfo { get; set; }

        /// <summary>The node's identification: short name, order number, channel diagnostics.</summary>
        public IdentData IdentData { get; set; }

        /// <summary>For a controller: the ranges of its organization blocks and system functions.</summary>
        public ControllerCharacteristics ControllerCharacteristics { get; set; }

        /// <summary>The node's physical addresses (e.g. its PROFIBUS or AS-i address).</summary>
        public IList<PhysicalAddress> PhysicalAddress { get; } = new List<PhysicalAddress>();

        /// <summary>The text lists the node's diagnosis texts come from.</summary>
        public IList<TextListInfo> TextListInfo { get; } = new List<TextListInfo>();

        /// <summary>The parameters the node holds for its type (e.g. its manufacturer's text lists).</summary>
        public IList<TypeParameter> TypeParameters { get; } = new List<TypeParameter>();

        public ReadOnlyCollection<InstanceParameter> InstanceParameters => m_InstanceParameters.AsReadOnly();

        public void AddChildNode(NodeBase child)
        {
            m_ChildNodes.Add(child);
        }

        public void AddInstanceParameter(InstanceParameter instanceParameter)
        {
            m_InstanceParameters.Add(instanceParameter);
        }
    }
}
