using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Plus.Datas;

namespace Siemens.Welrator.Safety.Compiler.Plus.Determination.Factories
{
    /// <summary>
    /// Factory interface for the compile determination objects
    /// </summary>
    internal interface ICompileDeterminerFactory
    {
        /// <summary>
        /// Creates every determiner that decides whether compilation runs; the determiners share
        /// state through the context.
        /// </summary>
        IEnumerable<CompileDeterminerBase> CreateCompileDeterminer();
        /// <summary>
        /// Builds the shared determination context from the compile data.
        /// </summary>
        ICompileDeterminationContext CreateCompileDeterminationContext(IFCompileData fCompileData);
    }
}
