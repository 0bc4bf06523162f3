namespace Siemens.Welrator.Safety.Printing.VisualArtifacts
{
    /// <summary>
    /// Interface of a print artifact comment
    /// </summary>
    interface IPrintComment: IPrintArtifact
    {
        /// <summary>
        /// Accessor or the comment text
        /// </summary>
        string CommentText { get; }
    }

    /// <summary>
    /// Print artifact comment
    /// </summary>
    class PrintComment : IPrintComment
    {
        #region Construction

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="text">comment text</param>
        public PrintComment(string text)
        {
            CommentText = text;
        }

        #endregion

        #region IPrintArtifact implementation

        /// <summary>
        /// Interface method
        /// </summary>
        public void Visit<T>(IPrintVisitor<T> visitor, T data)
        {
            // Double dispatch: the overload for IPrintComment is selected at compile time.
            visitor.Accept(this, data);
        }

        #endregion

        #region IPrintComment implementation

        /// <summary>
        /// Interface implementation for the comment text
        /// </summary>
        public string CommentText { get; }

        #endregion

    }
}
