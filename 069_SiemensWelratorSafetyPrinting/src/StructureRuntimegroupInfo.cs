/*
 * Serves as a base for runtime group print structures. It supplies the content id prefix and
 * helpers that write a node's print elements as table parts: keys become column descriptions with
 * the width value "300", and values become text cells. WriteKeys and WriteValues both start at
 * element index 1 and stop at the same count, so each column header lines up with its cell.
 */
using System;
using System.Xml;
using Siemens.Automation.CommonServices.Printing.Content;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing;
using Siemens.Welrator.Safety.Compiler;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Printing
{
	internal abstract class StructureRuntimeGroupInfo : Structure
	{
		protected override string GetContentPrefix()
		{
			return "_3_RuntimegroupInfo";
		}

		protected void WriteKeys(XmlWriter xw, IPrintNode node)
		{
			if (node == null)
			{
				throw new ArgumentNullException(nameof(node));
			}

			// Element 0 is skipped, so a node with only one element writes no columns.
			for (int i = 1; i < GetElementCount(node); ++i)
			{
				IPrintElement printElement = node.List[i];
				BasicPrintContent.WriteLeafColumnDescription(xw, GetKey(printElement), "300");
			}
		}

		protected void WriteValues(XmlWriter xw, IPrintNode node)
		{
			if (node == null)
			{
				throw new ArgumentNullException(nameof(node));
			}

			if (xw == null)
			{
				throw new ArgumentNullException(nameof(xw));
			}

			for (int i = 1; i < GetElementCount(node); ++i)
			{
				IPrintElement printElement = node.List[i];
				BasicPrintContent.WriteTextCellSimpleTextLine(xw, GetValue(printElement));
			}
		}

		/// <summary>
		/// The default writes "--" for every time value. Subclasses can override it to format the
		/// named member of the runtime group.
		/// </summary>
		protected virtual string GetTimeValue(IFRuntimegroup fRuntimegroup, string memberName)
		{
			return "--";
		}
	}
}
