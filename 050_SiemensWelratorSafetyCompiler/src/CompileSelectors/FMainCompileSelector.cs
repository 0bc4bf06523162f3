/*
 * Runs the main compile step and exposes the compile feedback and activity state of its first
 * stored step.
 */
using System.Linq;
using Siemens.Welrator.Safety.Compiler.CompileSelectors.Step;
using Siemens.Welrator.Safety.Interface.Feedback;

namespace Siemens.Welrator.Safety.Compiler.CompileSelectors
{
    internal class FMainCompileSelector : FCompileSelectorBase, ICompileFeedbackProvider
    {
        private FMainCompileSelector()
        {
            // c'tor required by ObjectFactory
        }

        protected override FCompileStep FCompileStep
        {
            get { return FCompileStep.Main; }
        }

        public bool IsCompileActive
        {
            get {
                // Any() returns false when no step is stored. Otherwise the entry that First()
                // picks must implement ICompileFeedbackProvider, or the cast throws.
                return CompileInstructions.Any() && ((ICompileFeedbackProvider) CompileInstructions.First().Value).IsCompileActive;
            }
        }

        public ICompileFeedback CompileFeedback
        {
            // Requires at least one stored step; with none, First throws
            // InvalidOperationException.
            get { return ((ICompileFeedbackProvider) CompileInstructions.First().Value).CompileFeedback; }
        }
    }
}
