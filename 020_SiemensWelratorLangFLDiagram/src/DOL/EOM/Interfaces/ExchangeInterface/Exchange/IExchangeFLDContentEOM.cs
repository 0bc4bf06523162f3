/*
 * Root of the exchange builder: AddNet adds nets, and Done ends the exchange with a result
 * carrying an error flag, logged errors and a change log.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Result;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.FLDEOM;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange
{
	internal interface IExchangeFLDContentEOM
	{
		IExchangeNetEOM AddNet();
		IFLDEOMNet Parent { get; }
		IDoneResultEOM Done();
	}
}
