/*
 * Top-level write side: AddNet returns a net converter to fill, and Done is a closing call that
 * takes no arguments and returns a bool.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.ExchangeInterface
{
	internal interface IExchangeFldLibraryElementCallConvertor
	{
		IExchangeNetLibraryElementCallConvertor AddNet();
		bool Done();
	}
}
