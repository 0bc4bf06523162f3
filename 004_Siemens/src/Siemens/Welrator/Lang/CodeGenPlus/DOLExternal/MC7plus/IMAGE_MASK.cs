namespace Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus
{
    /// <summary>
    /// The native operand locations the plus expansion checks its pointers against, under their image-mask names.
    /// </summary>
    internal static class IMAGE_MASK
    {
        /// <summary>A pointer slot.</summary>
        public const Location POINTER = Location.Ptr;
    }
}
