/*
 * Turns one structured data type into an opc:StructuredType element with BaseType
 * ua:ExtensionObject. It gets one Field child per member, in the order ChildrenSortedByLid
 * returns. Array members become ArrayFieldNode, which also emits a length field in front; all
 * other members become FieldNode.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Siemens.Automation.DomainServices.StructureProvider;
using IStructureItem = Siemens.Automation.DomainServices.StructureProvider.IStructureItem;

namespace Siemens.Welrator.OPC
{
	internal class StructuredTypeNode : AbstractBinarySchemaNode
	{
		internal List<FieldNode> Fields { get; private set; }
		internal string Name { get; private set; }

		internal StructuredTypeNode(IStructureItem dataType)
			: base(OpcConstants.BinarySchemaNodeTypes.StructuredType)
		{
			Name = dataType.GetDataTypeNameForStructureType(false);

			AddAttributes();
			AddFields(dataType.ChildrenSortedByLid());
			// The state is set only after every field has been built, so an exception from a field
			// constructor stops construction first.
			ExportState = OpcConstants.ExportState.ToBeExported;
		}

		private void AddAttributes()
		{
			TagAttributes.Add(new KeyValuePair<string, string>("BaseType", "ua:ExtensionObject"));
			TagAttributes.Add(new KeyValuePair<string, string>("Name", Name));
		}

		private void AddFields(IEnumerable<IStructureItem> children)
		{
			Fields = new List<FieldNode>();

			foreach (IStructureItem item in children)
			{
				if (item.DataType.IsArray)
				{
					Fields.Add(new ArrayFieldNode(item));
				}
				else
				{
					Fields.Add(new FieldNode(item));
				}
			}
		}

		internal override void Export(XContainer nodeTypeDictionary)
		{
			// After one export the base has set AlreadyExported, so any repeated call adds
			// nothing.
			if (!CanExport)
			{
				return;
			}

			// The element must exist before base.Export, which writes the attributes into it and
			// calls ExportSubElements.
			node = new XElement(OpcConstants.OpcBinarySchema.opc + "StructuredType");

			base.Export(nodeTypeDictionary);
		}

		protected override void ExportSubElements()
		{
			foreach (FieldNode node in Fields)
			{
				// The loop variable hides the property, so this.node names the StructuredType
				// element that the fields attach to.
				node.Export(this.node);
			}
		}
	}
}
