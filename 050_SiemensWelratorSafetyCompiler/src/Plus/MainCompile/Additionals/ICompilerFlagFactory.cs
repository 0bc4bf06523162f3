/*
 * Declares a factory that returns a compiler flag service for a given ICpuBase, and an internal
 * extension of ICompilerFlagService that adds Reset.
 */
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Additionals
{
    internal interface ICompilerFlagFactory
    {
        global::Siemens.Welrator.Safety.Compiler.Plus.MainCompile.ICompilerFlagServiceInternal GetCompilerFlagService(ICpuBase cpu);
    }

    internal interface ICompilerFlagServiceInternal : ICompilerFlagService
    {
        /// <summary>
        /// This is the only member added to ICompilerFlagService. It takes nothing and returns
        /// nothing, so any effect lies in the implementing service's own state.
        /// </summary>
        void Reset();
    }
}
