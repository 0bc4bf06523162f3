/*
 * Exports an array member as two fields: an Int32 length field named after the array, then the
 * array field itself, which points to that length field through a LengthField attribute.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Siemens.Automation.DomainServices.StructureProvider;

namespace Siemens.Welrator.OPC
{
	internal class ArrayFieldNode : FieldNode
	{
		private readonly ArrayLengthFieldSiblingNode m_ArrayLengthFieldSiblingNode;
		private readonly string siblingName;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="field">field which datatype is an array whose element is elementary or struct</param>
		internal ArrayFieldNode(IStructureItem field) : base(field)
		{
			// Name is already set by the FieldNode constructor, so an array named "Speeds" gets
			// the sibling "Speeds_Size".
			siblingName = Name + "_Size";
			m_ArrayLengthFieldSiblingNode = new ArrayLengthFieldSiblingNode(siblingName);
			this.IsElementaryDataType = field.DataType.Array.Type.IsElementary;
			AddAttributes();
		}

		/// <summary>
		/// The sibling is exported first, so the length field comes before the array field in the
		/// parent element.
		/// </summary>
		internal override void Export(XContainer structureNode)
		{
			m_ArrayLengthFieldSiblingNode.Export(structureNode);

			base.Export(structureNode);
		}

		/// <summary>
		/// The base constructor has already added TypeName and Name. The entries added again here
		/// win on export, because SetAttributeValue replaces an attribute of the same name. The
		/// TypeName prefix therefore follows the element type set just before.
		/// </summary>
		protected new void AddAttributes()
		{
			base.AddAttributes();
			TagAttributes.Add(new KeyValuePair<string, string>("LengthField", siblingName));
		}	
	}
}
