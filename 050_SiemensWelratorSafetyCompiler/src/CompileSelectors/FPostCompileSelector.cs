/*
 * Runs the post compile step and reports a failsafe compile as active while it holds any step.
 */
using System.Linq;
using Siemens.Welrator.Safety.Compiler.CompileSelectors.Step;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Compiler.CompileSelectors
{
    internal class FPostCompileSelector : FCompileSelectorBase, IFailsafeCompileInformation
    {
        private FPostCompileSelector()
        {
            // c'tor required by ObjectFactory
        }

        protected override FCompileStep FCompileStep
        {
            get { return FCompileStep.Post; }
        }

        public bool IsActiveCompile
        {
            // True from the first Init until the last stored id is disposed.
            get { return CompileInstructions.Any(); }
        }
    }
}
