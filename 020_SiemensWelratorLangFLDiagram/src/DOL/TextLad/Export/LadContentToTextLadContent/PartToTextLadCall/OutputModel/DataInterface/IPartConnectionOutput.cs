/*
 * Wire connection to a named pin of a part; the flag marks pins that are call part parameters.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataInterface
{
    internal interface IPartConnectionOutput : IConnectionBaseOutput
    {
        string PinName { get; }

        bool IsCallPartParameterConnectionData { get; }
    }
}
