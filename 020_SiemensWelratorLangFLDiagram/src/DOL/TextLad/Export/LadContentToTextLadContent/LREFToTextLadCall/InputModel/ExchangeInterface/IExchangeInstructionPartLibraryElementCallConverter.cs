/*
 * Write side of an instruction part. On top of the shared part Add methods it takes the
 * instruction ref id and the EN and ENO display flags, and it returns a nested converter for the
 * instance reference.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.ExchangeInterface
{
	// This interface relates to an FLDInstructionCallPart
	internal interface IExchangeInstructionPartLibraryElementCallConverter : IExchangePartLibraryElementCallConverter
	{
		bool AddInstructionRefId(int refId);

		bool AddEn(bool isEnPinDisplayed);

		bool AddEno(bool isEnoPinDisplayed);

		// FLDCallPartReference
		IExchangeCallPartReferenceLibraryElementCallConverter AddInstanceReference();
	}
}
