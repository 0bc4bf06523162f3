/*
 * Builds one net of the exchange: scalar settings go in through bool-returning Add calls, while
 * labels, parts, references and wires each come back as their own builder. Parent leads back to
 * the content root.
 */
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange
{
	internal interface IExchangeNetEOM
	{
		bool AddLang(ProgrammingLanguage language);  // language can't be null
		bool AddRouted(bool routed);
		bool AddRefId(int refId);
		bool AddUId(int uId);
		IExchangeReferenceEOM AddLabel();

		IExchangeCallPartEOM AddCallPart();
		IExchangeInstructionPartEOM AddInstructionPart();
		IExchangeReferenceEOM AddReference();
		IExchangeWireEOM AddWire();
		IExchangeFLDContentEOM Parent { get; }
	}
}
