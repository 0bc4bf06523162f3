namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// A comment token of a statement (implemented by CommentItem).
    /// </summary>
    public interface ICommentItem
    {
        int CommentPosition { get; set; }

        int DictID { get; set; }

        string CommentString { get; set; }
    }
}
