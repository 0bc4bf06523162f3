/*
 * Runs the shared compile service base as the post-compile step, passing the device settings and
 * block factory straight through to it.
 */
using Siemens.Welrator.Safety.Compiler.CompileSelectors.Step;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus.PostCompile
{
    /// <summary>
    /// Differs from its base only by fixing the step to Post and answering false to
    /// NeedStep7CompileResultAnalyzing.
    /// </summary>
    internal class FPlusPostCompile : FPlusCompileServiceBase
    {
        /// <inheritdoc />
        public FPlusPostCompile(IFailsafeDevSetting failsafeDevSetting, IPlusCompileBlFactory plusCompilerBlFactory)
            : base(failsafeDevSetting, plusCompilerBlFactory, FCompileStep.Post)
        {
        }

        /// <inheritdoc />
        protected override bool NeedStep7CompileResultAnalyzing => false;
    }
}
