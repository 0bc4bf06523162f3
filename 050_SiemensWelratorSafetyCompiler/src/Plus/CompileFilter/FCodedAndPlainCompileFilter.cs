/*
 * Configures the base compile filter for the first compile phase so that every F-block given to
 * OnIsMatching matches, and reports false as the default for standard blocks.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.CompileFilter
{
    using Siemens.Welrator.Lang.Make;
    using Siemens.Welrator.Safety.Interface.FOM;

    internal class FCodedAndPlainCompileFilter : FCompileFilterBase
    {
        public FCodedAndPlainCompileFilter(IFailsafeObjectFactory failsafeObjectFactory, IUnspecificCpu cpu) : base(failsafeObjectFactory, cpu, IecplCompilePhase.First)
        {
        }

        protected override bool OnIsMatching(IFBlock fBlock)
        {
            return true;
        }

        protected override bool DefaultForStandardBlock => false;
    }
}
