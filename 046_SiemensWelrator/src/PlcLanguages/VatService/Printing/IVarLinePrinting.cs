/*
 * Presents one table line for printing: an IVarAddressPrinting address, comment and format data,
 * three IVarValuePrinting values for monitor, force and modify, and an IVarTablePrinting through
 * Table.
 */
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;

namespace Siemens.Welrator.PlcLanguages.VatService.Printing
{
	internal interface IVarLinePrinting
	{
		IVarAddressPrinting Address { get; }

		string Comment { get; }

		Format DefaultFormat { get; }

		string FormatString { get; }

		string OperandAddress { get; }

		IVarValuePrinting MonitorValue { get; }

		IVarValuePrinting ForceValue { get; }

		IVarValuePrinting ModifyValue { get; }

		IVarTablePrinting Table { get; }

	}
}
