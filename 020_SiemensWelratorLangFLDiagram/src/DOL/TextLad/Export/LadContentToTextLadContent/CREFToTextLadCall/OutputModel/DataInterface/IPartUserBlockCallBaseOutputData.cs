/*
 * Shared base of the output part records, giving each part the UId that connections use to name
 * it.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.OutputModel.DataInterface
{
	internal interface IPartUserBlockCallBaseOutputData
	{
		int UId { get; }
	}
}
