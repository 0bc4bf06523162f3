using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.Compiler.DOLInternal
{
    /// <summary>
    /// Provides access to the type of compiler to be used for instruction compiler templates.
    /// </summary>
    public interface ITypeOfCompilerProvider
    {
        /// <summary>
        /// Provides the type of compiler to be used for instruction compiler templates.
        /// </summary>
        /// <param name="instruction">Instruction to set template values for</param>
        /// <param name="instance">The instance the instruction belongs to</param>
        /// <returns>The type of compiler to be used for compiler templates</returns>
        string GetTypeOfCompiler(IInstruction instruction, IIdent instance);
    }
}
