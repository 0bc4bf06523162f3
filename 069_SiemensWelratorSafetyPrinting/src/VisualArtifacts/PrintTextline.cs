namespace Siemens.Welrator.Safety.Printing.VisualArtifacts
{
    /// <summary>
    /// Interface of a print textline
    /// </summary>
    interface IPrintTextline : IPrintArtifact
    {
        /// <summary>
        /// Returns the text-line text
        /// </summary>
        string Text { get; }
    }

    /// <summary>
    /// Implementation of a print textline
    /// </summary>
    class PrintTextline : IPrintTextline
    {
        #region Construction

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="text">textline text</param>
        public PrintTextline(string text)
        {
            Text = text;
        }

        #endregion

        #region IPrintTextline implementation

        /// <summary>
        /// Interface implementation
        /// </summary>
        public string Text { get; }

        #endregion

        #region IPrintArtifact implementation

        /// <summary>
        /// Interface implementation
        /// </summary>
        public void Visit<T>(IPrintVisitor<T> visitor, T data)
        {
            // Dispatches to the visitor's text line overload.
            visitor.Accept(this, data);
        }

        #endregion
    }
}
