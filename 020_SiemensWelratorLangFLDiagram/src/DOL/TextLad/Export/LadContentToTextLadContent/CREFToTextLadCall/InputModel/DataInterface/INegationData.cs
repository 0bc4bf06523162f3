/*
 * Names one negated pin, as recorded by AddNegationForConnection.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.DataInterface
{
    internal interface INegationData
    {
        string PinName { get; }
    }
}
