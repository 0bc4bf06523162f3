using System.Collections.Generic;
using Siemens.Welrator.OpcUa.Base.Types;

namespace Siemens.Welrator.OpcUa.BusinessLogic.Base.Types.PublicDomainExtensions
{
    /// <summary>
    /// An instance node of a node set (an object, variable or method, as opposed to a type).
    /// </summary>
    public class UaInstance : UaNode
    {
        public UaInstance(UaNodeSet parentNodeSet, NodeId nodeId, QualifiedName browseName)
            : base(parentNodeSet, nodeId, browseName)
        {
        }

        /// <summary>The product-specific information registered on the node (see UaNodeSet.RegisterSimaticExtension).</summary>
        public IList<ISimaticExtensionInformation> SimaticExtensionInformation { get; } = new List<ISimaticExtensionInformation>();

        /// <summary>The id of the node the instance stands under; null for a node at the top of the node set.</summary>
        public NodeId UaParentId { get; set; }
    }
}
