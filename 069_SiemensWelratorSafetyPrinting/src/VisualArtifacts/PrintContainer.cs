namespace Siemens.Welrator.Safety.Printing.VisualArtifacts
{
    using System.Collections.Generic;

    /// <summary>
    /// Interface of a print container
    /// </summary>
    internal partial interface IPrintContainer : IEnumerable<IPrintArtifact>, IPrintArtifact
    {
    }

    /// <summary>
    /// Implementation of a print container
    /// </summary>
    internal class PrintContainer : List<IPrintArtifact>, IPrintContainer
    {
        /// <summary>
        /// Interface implementation
        /// </summary>
        public void Visit<T>(IPrintVisitor<T> visitor, T data)
        {
            // The visitor's container overload visits each child in list order, so list order is
            // print order.
            visitor.Accept(this, data);
        }

        /// <summary>
        /// Adds a list of artifacts
        /// </summary>
        /// <param name="artifacts">artifacts to add</param>
        public void Add(IEnumerable<IPrintArtifact> artifacts)
        {
            // Each element goes through Add(IPrintArtifact); a nested container added this way
            // stays a single artifact and is not flattened.
            foreach (IPrintArtifact artifact in artifacts)
            {
                Add(artifact);
            }
        }
    }
}
