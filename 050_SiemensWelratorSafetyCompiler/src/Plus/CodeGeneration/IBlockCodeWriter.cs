namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration
{
    /// <summary>
    /// Encapsulates write and delete methods to the code of a block.
    /// </summary>
    internal interface IBlockCodeWriter
    {
        /// <summary>
        /// Overwrites the code of the given <paramref name="code"/>.
        /// </summary>
        /// <param name="code">The new code.</param>
        void OverwriteBlock(string code);

        /// <summary>
        /// Deletes the code if necessary.
        /// </summary>
        void DeleteCodeIfNecessary();
    }
}
