/*
 * Input data of an instruction part: the shared part data plus the instruction ref id, the EN and
 * ENO display flags and an instance reference. These members line up with AddInstructionRefId,
 * AddEn, AddEno and AddInstanceReference on the exchange side.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.DataInterface
{
	using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.ExchangeInterface;

	internal interface IInstructionPartLibraryElementCallData : IPartLibraryElementCallData, IPartLibraryElementCallBaseData, IPurgeDataTextLad
	{
		int RefId { get; }

		bool IsEnPinDisplayed { get; }

		bool IsEnoPinDisplayed { get; }

		ICallPartReferenceLibraryElementCallData InstanceReference { get; }
	}
}
