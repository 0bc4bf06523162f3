/*
 * Common base of the output connections, holding only the UId of the connected element.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.OutputModel.DataInterface
{
	internal interface IConnectionBaseOutputData
	{
		int UId { get; }
	}
}
