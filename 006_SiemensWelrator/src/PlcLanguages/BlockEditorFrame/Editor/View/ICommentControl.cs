namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View
{
    /// <summary>
    /// Marks a control that edits a comment: a change it reports counts as a change of the comments, not of the logic.
    /// </summary>
    public interface ICommentControl
    {
    }
}
