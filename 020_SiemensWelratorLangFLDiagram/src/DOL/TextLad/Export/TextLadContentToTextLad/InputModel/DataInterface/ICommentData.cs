/*
 * Gives the comment id of an element; ICallPartData uses it.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.DataInterface
{
    internal interface ICommentData
    {
        int CommentId { get; }
    }
}
