namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
    /// <summary>
    /// The views of a block interface that callers ask for by name.
    /// </summary>
    public static class DefaultViews
    {
        /// <summary>All elements of the interface.</summary>
        public const ViewElements Full = ViewElements.AllElements;
    }
}
