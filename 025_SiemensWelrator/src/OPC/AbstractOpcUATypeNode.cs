/*
 * Base for type nodes: it adds an abstract flag that is written as an XML attribute, a
 * completeness flag that blocks export while false, and a precomputed numeric local id.
 */
using System.Globalization;
using System.Xml;
using Siemens.Welrator.Lang.IPI.OPC._DescriptionProvider;

namespace Siemens.Welrator.OPC
{
	// Contains all well known properties common to all type node types.
	internal abstract class AbstractOpcUATypeNode : AbstractOpcUANode
	{
		/// <summary>
		/// Used to mark the Variable type nodes as abstract
		/// </summary>
		protected bool IsAbstract { get; private set; }

		public bool IsCompletelyDefined { get; set; }

		protected override bool CanExport
		{
			get
			{
				// IsCompletelyDefined starts true in the constructor; clearing it vetoes export
				// whatever the base checks say.
				if (!IsCompletelyDefined)
					return false;
				return base.CanExport;
			}
		}

		public uint NumericNodeIdLocal { get; } // calculated in constructor


		#region Construction
		protected AbstractOpcUATypeNode(OpcConstants.OpcUANodeTypes opcNodeType, IOpcUANodeIdAttribute nodeIdAttribute, IOpcUADescriptionProvider descriptionProvider, bool isStandardNode, bool isAbstract) : base(opcNodeType, nodeIdAttribute, descriptionProvider, isStandardNode)
		{
			IsAbstract = isAbstract;
			IsCompletelyDefined = true;
			// Only a numeric node-id attribute is cast to read the number; any other kind yields
			// 0.
			NumericNodeIdLocal = (uint)((nodeIdAttribute.HasNumericNodeId) ? ((OpcUANodeIdAttributeNumeric)nodeIdAttribute).NumericNodeIdLocal : 0);
		}
		#endregion


		#region Export related 
		protected override void ExportAttributes(XmlWriter xmlWriter)
		{
			base.ExportAttributes(xmlWriter);
			// Written only when true, as lowercase "true"; non-abstract types omit the attribute.
			if (IsAbstract)
			{
				xmlWriter.WriteAttributeString("IsAbstract", IsAbstract.ToString().ToLower(CultureInfo.CurrentCulture));
			}
		}
		#endregion
	}
}
