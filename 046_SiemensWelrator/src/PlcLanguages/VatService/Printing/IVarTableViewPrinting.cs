/*
 * Supplies the debug service and project culture that table printing reaches through
 * IVarTablePrinting.Service.
 */
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using System.Globalization;

namespace Siemens.Welrator.PlcLanguages.VatService.Printing
{
	internal interface IVarTableViewPrinting
	{
		IDebugService DebugService { get; }

		CultureInfo CurrentProjectLanguage { get; }
	}
}
