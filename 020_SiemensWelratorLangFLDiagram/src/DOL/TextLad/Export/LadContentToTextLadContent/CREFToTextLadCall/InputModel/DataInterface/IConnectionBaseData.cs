/*
 * Common base of connection data, carrying only an integer UId.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.DataInterface
{
    internal interface IConnectionBaseData
    {
        int UId { get; }
    }
}
