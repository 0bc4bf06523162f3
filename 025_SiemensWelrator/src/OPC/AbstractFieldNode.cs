/*
 * Turns a member into an opc:Field element that is exported once; subclasses set Name and
 * DataTypeName and fill TagAttributes through AddAttributes.
 */
using System.Xml.Linq;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.OPC
{
	internal abstract class AbstractFieldNode : AbstractBinarySchemaNode
	{
		protected internal string Name { get; protected set; }
		protected internal string DataTypeName { get; protected set; }

		internal AbstractFieldNode()
			: base(OpcConstants.BinarySchemaNodeTypes.Field)
		{
			// Starting in ToBeExported lets the first Export pass CanExport.
			ExportState = OpcConstants.ExportState.ToBeExported;
		}

		internal override void Export(XContainer structureNode)
		{
			// base.Export switches the state to AlreadyExported, so later calls return here and no
			// second element is added.
			if (!CanExport)
			{
				return;
			}
			// The element must exist before base.Export, which writes the attributes onto it and
			// adds it to the parent.
			node = new XElement(OpcConstants.OpcBinarySchema.opc + "Field");

			base.Export(structureNode);
		}

		protected override void ExportSubElements()
		{
			// do nothing, as no subelements are in the node
		}

		protected abstract void AddAttributes();
	}
}
