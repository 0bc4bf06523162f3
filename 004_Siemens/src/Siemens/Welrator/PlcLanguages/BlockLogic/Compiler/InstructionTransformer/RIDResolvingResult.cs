namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.InstructionTransformer
{
    /// <summary>
    /// Result of resolving a RID.
    /// </summary>
    internal struct RIDResolvingResult
    {
        /// <summary>
        /// True for a successful resolution, false otherwise.
        /// </summary>
        public bool IsValid { get; }
        /// <summary>
        /// True if RID to Index conversion was possible, false otherwise.
        /// </summary>
        public bool HasIndex { get; }
        /// <summary>
        /// Contains the Index. Only valid to use when <see cref="HasIndex"/> equals true.
        /// </summary>
        public uint Index { get; }

        /// <summary>
        /// Only constructor for RIDResolvingResult.
        /// </summary>
        public RIDResolvingResult(bool isValid, bool hasIndex, uint index)
        {
            // Clears every field before the auto-properties are assigned, as a struct constructor
            // requires.
            this = new RIDResolvingResult();
            IsValid = isValid;
            HasIndex = hasIndex;
            Index = index;
        }
    }
}
