namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling
{
    /// <summary>
    /// The comment line support of the PLC languages: whether a table has lines that hold only a
    /// comment, and how an input turns a line into one or changes it.
    /// </summary>
    public interface ICommentLineSupport
    {
        bool CommentLineIsSupported { get; }

        /// <summary>
        /// Whether the input typed into a line makes it a comment line.
        /// </summary>
        bool InputDefinesCommentLine(string input);

        /// <summary>
        /// Makes the line a comment line if the input defines one; false if it does not.
        /// </summary>
        bool DefineCommentLine(IVarLine line, string input);

        /// <summary>
        /// Applies the input to the line's comment where the line is or becomes a comment line;
        /// false where the input is left to the line's usual comment.
        /// </summary>
        bool ManipulateCommentLine(IVarLine line, string input);
    }
}
