using Siemens.Automation.DomainServices;
using ICompile = global::Siemens.Welrator.Lang.Build.DOLExternal.ICompile;
using ICompileData = global::Siemens.Welrator.Lang.Build.DOLExternal.ICompileData;

namespace Siemens.Welrator.Safety.Compiler.CompileSelectors.Step
{
    /// <summary>
    /// Factory to create compile steps 
    /// </summary>
    internal interface IFCompileStepFactory
    {
        /// <summary>
        /// Creates a <see cref="ICompile"/> for a <see cref="FCompileStep"/>
        /// </summary>
        /// <param name="compileStep">Compile step</param>
        /// <param name="objectToCompile">Object to compile</param>
        /// <returns>Special Compile step</returns>
        ICompile CreateCompileStep(FCompileStep compileStep, ICompileData objectToCompile);
    }
}
