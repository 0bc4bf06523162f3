namespace Siemens.Welrator.Safety.Printing.VisualArtifacts
{
    /// <summary>
    /// Interface of a print header
    /// </summary>
    interface IPrintHeader : IPrintArtifact
    {
        /// <summary>
        /// Accessor to the header text
        /// </summary>
        string Text { get; }

        /// <summary>
        /// Accessor to the header depth
        /// </summary>
        int Depth { get; }
    }

    /// <summary>
    /// Implementation of a print header
    /// </summary>
    class PrintHeader : IPrintHeader
    {
        #region Construction

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="text">the header text</param>
        /// <param name="depth">the heading level</param>
        public PrintHeader(string text, int depth)
        {
            Text = text;
            // The depth is written unchanged as the subsection Level attribute and is not checked.
            Depth = depth;
        }

        #endregion

        #region IPrintArtifact implementation

        /// <summary>
        /// Interface method
        /// </summary>
        public void Visit<T>(IPrintVisitor<T> visitor, T data)
        {
            visitor.Accept(this, data);
        }

        #endregion

        #region IPrintHeader implementation

        /// <summary>
        /// Interface method to the header text
        /// </summary>
        public string Text { get; }

        /// <summary>
        /// Interface method to the heading level
        /// </summary>
        public int Depth { get; }

        #endregion
    }

}
