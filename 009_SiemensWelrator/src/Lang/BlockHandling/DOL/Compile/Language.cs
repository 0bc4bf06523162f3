namespace Siemens.Welrator.Lang.BlockHandling.DOL.Compile
{
    /// <summary>
    /// The language parts of the entity keys that the entity compilers are registered under
    /// (EntityCompilerAttribute): "Original" compiles a block in the language it was written in.
    /// </summary>
    internal static class Language
    {
        public const string Original = "Original";
    }
}
