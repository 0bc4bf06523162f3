/*
 * Write side of one network. AddLang passes the language and returns a bool. Each other method
 * returns a nested converter for a network label, text LAD call part, instruction part, reference
 * or wire, which the caller then fills through that converter's own interface.
 */
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.ExchangeInterface
{
	internal interface IExchangeNetLibraryElementCallConvertor
	{
		bool AddLang(ProgrammingLanguage language);

		IExchangeReferenceLibraryElementCallConverter AddNetworkLabel();

		IExchangeTextLadCallPartLibraryElementCallConverter AddTextLadCallPart();

		IExchangeInstructionPartLibraryElementCallConverter AddInstructionPart();

		IExchangeReferenceLibraryElementCallConverter AddReference();

		IExchangeWireLibraryElementCallConverter AddWire();
	}
}
