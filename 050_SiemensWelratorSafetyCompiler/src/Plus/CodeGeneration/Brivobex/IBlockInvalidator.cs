using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Brivobex
{
    /// <summary>
    /// Invalidates cached information of a code block.
    /// </summary>
    internal interface IBlockInvalidator
    {
        /// <summary>
        /// Invalidates the given <paramref name="codeBlock"/>.
        /// </summary>
        /// <param name="codeBlock">The code block.</param>
        void Invalidate(IFCodeBlock codeBlock);
    }
}
