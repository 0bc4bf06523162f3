namespace Siemens.Welrator.Safety.Printing.VisualArtifacts
{
    /// <summary>
    /// Interface of a print artifact page break
    /// </summary>
    internal interface IPrintPageBreak : IPrintArtifact
    {
        // At the moment this is just a marker interface without own content but can be extended, if any printer is needing more information
    }

    /// <summary>
    /// Implementation of a print page break
    /// </summary>
    internal class PrintPageBreak : IPrintPageBreak
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public PrintPageBreak()
        {
        }

        /// <summary>
        /// Interface implementation
        /// </summary>
        public void Visit<T>(IPrintVisitor<T> visitor, T data)
        {
            visitor.Accept(this, data);
        }
    }
}
