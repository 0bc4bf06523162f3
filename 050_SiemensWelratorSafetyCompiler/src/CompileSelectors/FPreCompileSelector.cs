/*
 * Creates its steps for the Pre compile step and inherits all other behavior.
 */
using Siemens.Welrator.Safety.Compiler.CompileSelectors.Step;

namespace Siemens.Welrator.Safety.Compiler.CompileSelectors
{
    internal class FPreCompileSelector : FCompileSelectorBase
    {
        private FPreCompileSelector()
        {
            // c'tor required by ObjectFactory
        }

        protected override FCompileStep FCompileStep => FCompileStep.Pre;
    }
}
