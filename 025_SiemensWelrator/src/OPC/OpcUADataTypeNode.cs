/*
 * Concrete type node for OPC UA data types. Because HasAlias is set, AliasNodeId yields the
 * DisplayName for standard nodes and the NodeIdLocal otherwise, instead of the full NodeId.
 */
using Siemens.Welrator.Lang.IPI.OPC._DescriptionProvider;

namespace Siemens.Welrator.OPC
{
	internal class OpcUADataTypeNode : AbstractOpcUATypeNode
	{
		#region Construction
		public OpcUADataTypeNode(IOpcUANodeIdAttribute nodeIdAttribute, IOpcUADescriptionProvider descriptionProvider = null, bool isStandardNode = false, bool isAbstract = false) : base (OpcConstants.OpcUANodeTypes.UADataType, nodeIdAttribute, descriptionProvider, isStandardNode, isAbstract)
		{
			HasAlias = true; //Datatypes are always identified with a NodeId Alias
		}
		#endregion
	}
}
