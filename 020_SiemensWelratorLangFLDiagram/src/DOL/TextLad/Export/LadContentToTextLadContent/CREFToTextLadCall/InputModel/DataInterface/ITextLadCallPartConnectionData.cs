/*
 * Connection to a call part parameter identified by direction together with a kind, or a name as
 * given to AddNameConnection.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.DataInterface
{
    internal interface ITextLadCallPartConnectionData : IConnectionBaseData
    {
        ParameterDirection Direction { get; }

        ParameterKind Kind { get; }

        string Name { get; }
    }
}
