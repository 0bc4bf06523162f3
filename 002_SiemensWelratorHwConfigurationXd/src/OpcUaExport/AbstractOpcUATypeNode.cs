namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaExport
{
	using System;
	using System.Xml;
	/// <summary>
	/// Class that implements a general OPC UA TYPE NODE. 
	/// </summary>
	internal abstract class AbstractOpcUATypeNode : AbstractOpcUANode
	{
		/// <summary>
		/// Controls the export of nodes that are not completely defined.
		/// CanExport returns false for all nodes,that are not completely defined.
		/// </summary>
		public bool IsCompletelyDefined { get; set; }
		protected bool IsAbstract { get; private set; }

		/// <summary>
		/// Flags that allow skipping the export if the node is not complete,
		/// which may happen if the node is not completely defined in the Dat_s7 Json file.
		/// </summary>
		/// <returns>Returns if the node can be exported.</returns>
		protected override bool CanExport
		{
			get
			{
				// Returning false here also skips everything the node would export after it,
				// including related nodes and sub elements, since Export stops before any of them
				// are written.
				if (!IsCompletelyDefined)
				{
					//Important: As long as the data of AbstractOpcUATypeNodes is loaded incomplete from config files, 
					//this function prevents these type nodes from export, which would cause exceptions in UA for Export.
					//It is on purpose that this function is checked here and not in ExportOpcUANode.
					//This way, any kind of childrens, subcomponents or Hardcoded OPC Encodings of this node are not exported,
					//because their parent won't be exported. This is important to maintain base class stability, since only the 
					//sensible function is overwritten. Every development on the base class is on purpose.
					return false;
				}
				return base.CanExport;
			}
		}

		#region Constructor
		/// <summary>
		/// Constructor for OPC UA Type Nodes, which sets the NodeIdLocal, IntegrationName, DisplayName and the namespace.
		/// </summary>
		/// <param name="opcNodeType">Mandatory Parameter specifying OPC UA type of node </param>
		/// <param name="name">Mandatory Parameter specifying the IntegrationName of the DataType, for example UDTs.</param>
		/// <param name="displayName">Mandatory Parameter specifying the DisplayName of the DataType.</param>
		/// <param name="nameSpaceIndex">Mandatory Parameter defining the Namespace Index.</param>
		/// <param name="numNodeId">Parameter defining the NumNodeId. Ensures, that the Id is unique in the namespace of the node.</param>
		/// <param name="description">Parameter defining the Description.</param>
		/// <param name="isStandardNode">Parameter defining if the Node is standard defined by a NodeSet file.
		/// Standard nodes will not be exported to the OPC file when exporting a UDT. Only needed for Export of XDD</param>
		/// <param name="isAbstract">Parameter specifying if data type is abstract.</param>
		protected AbstractOpcUATypeNode(
							OpcConstants.OpcUANodeTypes opcNodeType,
							string name,
							string displayName,
							string nameSpaceIndex,
							uint numNodeId,
							string description,
							bool isStandardNode,
							bool isAbstract) : base(opcNodeType, name, displayName, nameSpaceIndex, "", numNodeId, description, isStandardNode)
		{
			IsAbstract = isAbstract;
			// Nodes start out complete; loaders clear the flag when the configuration data for the
			// type is incomplete.
			IsCompletelyDefined = true;
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Exports Object or DataType Node with updated attribute IsAbstract, if node is Abstract.
		/// </summary>
		/// <param name="xmlWriter">Writes to Internal XmlWriter.</param>
		protected override void ExportAttributes(XmlWriter xmlWriter)
		{
			base.ExportAttributes(xmlWriter);
			//Changing the export is necessary here because XmlWriter's behavior when untouched:
			//If Abstract property is false, it will create the attribute as false but it won't skip it as the Schema wants it.
			if (IsAbstract)
			{
				xmlWriter.WriteAttributeString("IsAbstract", "true");
			}
		}
		#endregion
	}
}
