using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.GenerationNeeded
{
    /// <summary>
    /// Provides generation needed check for <see cref="IFCodeBlock"/>.
    /// </summary>
    internal interface IGenerationNeededSelector
    {
        /// <summary>
        /// Returns true if coded logic shoul be regenerated.
        /// </summary>
        /// <param name="codeBlock">The code block.</param>
        /// <param name="codedTree">The coded tree.</param>
        /// <returns></returns>
        bool GenerationNeeded(IFCodeBlock codeBlock, ICodedTree codedTree);
    }
}
