/*
 * Extends the exchange part with call-specific additions: call info ident data, an instance
 * reference returned for the caller to fill, and negation or invisibility per parameter pin name.
 */
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange
{
	internal interface IExchangeCallPartEOM : IExchangePartEOM
	{
		bool AddCallInfoData(IIdentDataEOM callInfoData);
		IExchangeReferenceEOM AddInstanceReference();

		// Negation A (x.StatPin="A")
		// Invisible B (x.StatPin=1)
		bool AddNegationForParameterConnection(string pinName);
		bool AddInvisibleForParameterConnection(string pinName);
	}
}
