using Siemens.Welrator.Lang.IPI.OPC._DescriptionProvider;

namespace Siemens.Welrator.OPC
{
    /// <summary>
    /// An OPC UA object, e.g. a folder of a PLC's data or the encoding of a data type.
    /// </summary>
    internal class OpcUAObjectNode : AbstractOpcUAInstanceNode
    {
        public OpcUAObjectNode(IOpcUANodeIdAttribute nodeIdAttribute, string parentNodeIdLocal = "", IOpcUADescriptionProvider descriptionProvider = null, bool isStandardNode = false)
            : base(OpcConstants.OpcUANodeTypes.UAObject, nodeIdAttribute, parentNodeIdLocal, descriptionProvider, isStandardNode)
        {
        }
    }
}
