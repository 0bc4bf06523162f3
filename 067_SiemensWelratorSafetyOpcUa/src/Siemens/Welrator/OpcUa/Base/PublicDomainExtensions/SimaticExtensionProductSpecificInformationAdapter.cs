using OpcUa.Itf.Interfaces.ProductExtension.Server.MappingExtension;
using OpcUa.Itf.Interfaces.PublicDomainObjects;

namespace Siemens.Welrator.OpcUa.Base.PublicDomainExtensions
{
    /// <summary>
    /// Registers a product extension's specific mapping on a node (see UaNodeSet.RegisterSimaticExtension): the
    /// mapping with the display id of the node it maps; its data is the mapping's text, and it is locally represented
    /// as the mapping says.
    /// </summary>
    public class SimaticExtensionProductSpecificInformationAdapter : ISimaticExtensionProductSpecificInformation
    {
        private readonly IOpcSpecificMapping m_Mapping;

        public SimaticExtensionProductSpecificInformationAdapter(IOpcSpecificMapping mapping, string displayId)
        {
            m_Mapping = mapping;
            DisplayId = displayId;
        }

        /// <summary>The id of the mapped node with its namespace URI.</summary>
        public string DisplayId { get; }

        public IOpcUaMapping OpcUaMapping => m_Mapping as IOpcUaMapping;

        public bool IsLocalDataRepresentation => m_Mapping?.IsLocalDataRepresentation ?? false;

        public string ExtensionData => OpcUaMapping?.Value;
    }
}
