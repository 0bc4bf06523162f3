/*
 * Base class for the pre-compile checks: it holds the feedback channel through which derived
 * checks send their error entries, and each subclass supplies Check, which takes a CPU and returns
 * a compile result.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.PreCompile.PreCompileConditionChecks
{
    using Siemens.Automation.DomainServices;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.Feedback;
    using Siemens.Welrator.Safety.Interface.FOM;

    internal abstract class PreCompileConditionCheckBase : IPreCompileConditionCheck
    {
        protected ICompileFeedback CompileFeedback { get; }

        protected PreCompileConditionCheckBase(ICompileFeedback compileFeedback)
        {
            CompileFeedback = compileFeedback;
        }

        public abstract CompileReturnValue Check(IFCpu fCpu);
    }
}
