using System.Xml;
using Siemens.Welrator.Lang.IPI.OPC._DescriptionProvider;

namespace Siemens.Welrator.OPC
{
    /// <summary>
    /// The method of an instance (a block's instance), named "Method" below its parent (local id "parent.Method"); it
    /// names the method of its type by MethodDeclarationId, and is exported with that declaration.
    /// </summary>
    internal class OpcUAMethodNode : AbstractOpcUAInstanceNode
    {
        private readonly OpcUAMethodDeclarationNode m_MethodDeclarationNode;

        public OpcUAMethodNode(string parentNodeIdLocal, OpcUAMethodDeclarationNode methodDeclarationNode, IOpcUADescriptionProvider descriptionProvider)
            : base(OpcConstants.OpcUANodeTypes.UAMethod,
                   OpcUANodeIdFactory.CreateStringNodeId(parentNodeIdLocal + "." + OpcConstants.OpcMethods.Method, OpcConstants.OpcMethods.Method, OpcConstants.OpcNamespaces.NamespaceIndex.Siemens),
                   parentNodeIdLocal, descriptionProvider, false)
        {
            m_MethodDeclarationNode = methodDeclarationNode;
            References.Add(new OpcUAReferenceNode(parentNodeIdLocal, OpcConstants.UAStandard.References.HasComponent, false));
            ExportState = OpcConstants.ExportState.ToBeExported;
        }

        internal override void ExportRelatedNodes(XmlWriter xmlWriter)
        {
            base.ExportRelatedNodes(xmlWriter);
            m_MethodDeclarationNode?.Export(xmlWriter);
        }

        protected override void ExportAttributes(XmlWriter xmlWriter)
        {
            base.ExportAttributes(xmlWriter);
            if (m_MethodDeclarationNode != null)
            {
                xmlWriter.WriteAttributeString(OpcConstants.OpcMethods.MethodDeclarationId, m_MethodDeclarationNode.NodeId);
            }
        }
    }
}
