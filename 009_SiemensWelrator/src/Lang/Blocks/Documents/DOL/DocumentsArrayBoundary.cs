namespace Siemens.Welrator.Lang.Blocks.Documents.DOL
{
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

    /// <summary>
    /// Array boundary given by its display text.
    /// </summary>
    internal sealed class DocumentsArrayBoundary : IBoundary
    {
        public bool IsSymbolicConstantBoundary { get; }

        public BoundaryKind Kind { get; }

        public string Display { get; }

        public string Value { get; }

        public DocumentsArrayBoundary(string display)
        {
            // Parsing uses long, so any integer literal, including a negative one, counts as
            // numeric.
            Display = display;
            // A boundary that is not a number refers to a symbolic constant.
            IsSymbolicConstantBoundary = !long.TryParse(Display, out long _);
        }
    }
}
