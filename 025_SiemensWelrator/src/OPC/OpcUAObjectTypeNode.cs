using Siemens.Welrator.Lang.IPI.OPC._DescriptionProvider;

namespace Siemens.Welrator.OPC
{
    /// <summary>
    /// An OPC UA object type, e.g. the type of a block's instances.
    /// </summary>
    internal class OpcUAObjectTypeNode : AbstractOpcUATypeNode
    {
        public OpcUAObjectTypeNode(IOpcUANodeIdAttribute nodeIdAttribute, IOpcUADescriptionProvider descriptionProvider = null, bool isStandardNode = false, bool isAbstract = false)
            : base(OpcConstants.OpcUANodeTypes.UAObjectType, nodeIdAttribute, descriptionProvider, isStandardNode, isAbstract)
        {
        }
    }
}
