/*
 * Base of every input connection kind, holding the UId of the connected element.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.DataInterface
{
	internal interface IConnectionBaseData
	{
		int UId { get; }
	}
}
