/*
 * Instruction-part variant of the exchange part: it adds an instance reference returned for
 * filling and the instruction's ident data, the latter reported by bool.
 */
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange
{
	internal interface IExchangeInstructionPartEOM : IExchangePartEOM
	{
		IExchangeReferenceEOM AddInstanceReference();
		bool AddInstructionData(IIdentDataEOM instructionData);
	}
}
