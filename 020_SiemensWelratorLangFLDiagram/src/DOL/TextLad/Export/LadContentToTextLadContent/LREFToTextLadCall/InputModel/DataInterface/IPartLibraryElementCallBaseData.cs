/*
 * Base of every input part, giving it a UId; the Parts list of a net holds this type, so both call
 * part kinds fit in it.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.DataInterface
{
	using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.ExchangeInterface;

	internal interface IPartLibraryElementCallBaseData : IPurgeDataTextLad
	{
		int UId { get; }
	}
}
