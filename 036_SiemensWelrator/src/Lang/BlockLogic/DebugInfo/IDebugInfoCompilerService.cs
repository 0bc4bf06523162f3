using System;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;

namespace Siemens.Welrator.Lang.BlockLogic.DebugInfo
{
    /// <summary>
    /// The debug-info service of one plus compile (a language service of the compile context, created by its factory): the creator that collects the debug info of the compiled language elements, and the integrator that hands it on to the code generator.
    /// </summary>
    public interface IDebugInfoCompilerService
    {
        IDebugInfoCreator GetDebugInfoCreator();

        /// <summary>The integrator reads the current statement address through <paramref name="getCurrentSac"/>.</summary>
        IDebugInfoIntegrator GetDebugInfoIntegrator(Func<long> getCurrentSac);
    }
}
