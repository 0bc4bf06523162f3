/*
 * Wire connection to a TextLad call part parameter, identified by direction, kind and name.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataInterface

{
    internal interface ITextLadCallPartConnection : IConnectionBaseOutput
    {
        ParameterDirection Direction { get; }

        ParameterKind Kind { get; }

        string Name { get; }
    }
}
