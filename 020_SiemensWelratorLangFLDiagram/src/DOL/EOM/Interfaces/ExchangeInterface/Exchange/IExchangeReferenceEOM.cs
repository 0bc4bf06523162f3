/*
 * Builder for a reference: a UId and ident data, each added by a bool-returning call.
 */
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange
{
	internal interface IExchangeReferenceEOM
	{
		bool AddUId(int uId);
		bool AddIdentData(IIdentDataEOM identData);    // could be null
	}
}
