/*
 * Presents a whole table for printing. It offers its lines as an IVarLinePrintingCollection, a
 * force-table flag and an IVarTableViewPrinting for debug service and project language. It also
 * exposes an ident manager, debug device, target object and storage.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;

namespace Siemens.Welrator.PlcLanguages.VatService.Printing
{
	internal interface IVarTablePrinting
	{
		bool IsForceTable { get; }

		IVarLinePrintingCollection VarLines { get; }

		IVarTableViewPrinting Service { get; }

		IIdentManager IdentManager { get; }

		IDebugDevice DebugDevice { get; }

		ICoreObject GetTarget();

		IVarTableStorage Storage { get;  }
	}
}
