namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaExport
{
	internal class OpcUADataTypeNode : AbstractOpcUATypeNode
	{
		/// <summary>
		/// Constructor that sets up all required properties of a DataType node.
		/// </summary>
		/// <param name="name">Specifies the IntegrationName of the DataType, for example UDTs.</param>
		/// <param name="displayName">Specifies the DisplayName of the DataType.</param>
		/// <param name="nameSpace">defines the Namespace Index.</param>
		/// <param name="numNodeId">defines the NumericNodeId</param>
		/// <param name="description">defines the Description</param>
		/// <param name="isStandardNode">defines if nodes are standard or not. Standard nodes will
		/// not be exported to the OPC file when exporting a UDT.</param>
		/// <param name="isAbstract">Specifies if data type is abstract.</param>
		public OpcUADataTypeNode(string
							name,
							string displayName,
							string nameSpace,
							uint numNodeId = 0,
							string description = "",
							bool isStandardNode = false,
							bool isAbstract = false) : base(OpcConstants.OpcUANodeTypes.UADataType,
								name,
								displayName,
								nameSpace,
								numNodeId,
								description,
								isStandardNode,
								isAbstract)
		{
			// DataType nodes are referenced by alias, which field DataType attributes use through
			// AliasNodeId.
			HasAlias = true;
		}
	}
}
