/*
 * Exposes a line's address for printing as address and symbol text, a debug data address and an
 * ISimaticStorage operand, plus the boolean query IsMemberWithoutMemoryInDB.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.VatService.Printing
{
	internal interface IVarAddressPrinting
	{
		string Address { get; }
		string Symbol { get; }
		IDebugDataAddress DebugDataAddress { get; }
		ISimaticStorage Operand { get; }

		bool IsMemberWithoutMemoryInDB();
	}
}
