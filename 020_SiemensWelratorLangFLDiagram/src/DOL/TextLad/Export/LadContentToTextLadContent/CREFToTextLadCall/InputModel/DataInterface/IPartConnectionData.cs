/*
 * Connection to a part pin with a comment id, flagged to tell call part parameter connections from
 * plain part connections.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.DataInterface
{
    internal interface IPartConnectionData : IConnectionBaseData
    {
        string PinName { get; }

        int CommentId { get; }

        bool IsCallPartParameterConnectionData { get; }
    }
}
