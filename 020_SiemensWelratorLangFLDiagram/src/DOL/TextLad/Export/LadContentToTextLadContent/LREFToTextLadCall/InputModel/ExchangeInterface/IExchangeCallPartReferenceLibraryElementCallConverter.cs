/*
 * Write side of a call part reference: each Add method takes one value and returns a bool result.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.ExchangeInterface
{
	internal interface IExchangeCallPartReferenceLibraryElementCallConverter
	{
		bool AddUid(int uid);
		bool AddIdentRefId(int refId);
		bool AddDisplayName(string displayString);
	}
}
