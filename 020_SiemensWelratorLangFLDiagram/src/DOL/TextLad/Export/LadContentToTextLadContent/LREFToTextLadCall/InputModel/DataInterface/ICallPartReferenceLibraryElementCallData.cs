/*
 * Input data of a call part reference: UId, display name and ident ref id, the same three values
 * its exchange interface takes through AddUid, AddDisplayName and AddIdentRefId.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.DataInterface
{
	internal interface ICallPartReferenceLibraryElementCallData
	{
		int UId { get; }

		string DisplayName { get; }

		int IdentRefId { get; }
	}
}
