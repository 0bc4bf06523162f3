/*
 * Root of the V11 exchange content; AddNet returns a builder for each net.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V11
{
	internal interface IExchangeFLDContentV11
	{
		IExchangeNetV11 AddNet();

		bool Done();
	}
}
