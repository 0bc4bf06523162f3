/*
 * Defines an OPC UA object-type node that adds no state of its own and passes its arguments,
 * tagged with the UAObjectType node kind, to the shared type-node base.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaExport
{
    internal class OpcUAObjectTypeNode : AbstractOpcUATypeNode
    {
        public OpcUAObjectTypeNode(string name, string displayName, string nameSpaceIndex, uint numNodeId = 0, string description = "", bool isStandardNode = false, bool isAbstract = false) :
            base(OpcConstants.OpcUANodeTypes.UAObjectType, name, displayName, nameSpaceIndex, numNodeId, description, isStandardNode, isAbstract)
        {
        }
    }
}
