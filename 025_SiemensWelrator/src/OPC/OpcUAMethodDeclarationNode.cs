using Siemens.Welrator.Lang.IPI.OPC._DescriptionProvider;

namespace Siemens.Welrator.OPC
{
    /// <summary>
    /// The method of an object type (a block's type), which the methods of the instances declare themselves by
    /// (MethodDeclarationId). It is a mandatory component of the type.
    /// </summary>
    internal class OpcUAMethodDeclarationNode : AbstractOpcUAInstanceNode
    {
        /// <param name="nodeIdLocal">The local id, e.g. "M_Block.Method".</param>
        /// <param name="parentNodeIdLocal">The local id of the object type.</param>
        public OpcUAMethodDeclarationNode(string nodeIdLocal, string parentNodeIdLocal, IOpcUADescriptionProvider descriptionProvider)
            : base(OpcConstants.OpcUANodeTypes.UAMethod,
                   OpcUANodeIdFactory.CreateStringNodeId(nodeIdLocal, OpcConstants.OpcMethods.Method, OpcConstants.OpcNamespaces.NamespaceIndex.Siemens),
                   parentNodeIdLocal, descriptionProvider, false)
        {
            References.Add(new OpcUAReferenceNode(parentNodeIdLocal, OpcConstants.UAStandard.References.HasComponent, false));
            References.Add(new OpcUAReferenceNode(OpcConstants.UAStandard.Nodes.Mandatory, OpcConstants.UAStandard.References.HasModellingRule));
            ExportState = OpcConstants.ExportState.ToBeExported;
        }
    }
}
