/*
 * Configures the shared failsafe compile service base for the pre-compile step, passing
 * FCompileStep.Pre and turning off analysis of the Step7 compile result.
 */
using Siemens.Welrator.Safety.Compiler.CompileSelectors.Step;
using Siemens.Welrator.Safety.Compiler.Plus.Factory;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Compiler.Plus.PreCompile
{
	internal class FPlusPreCompile : FPlusCompileServiceBase
	{
		protected override bool NeedStep7CompileResultAnalyzing => false;

		public FPlusPreCompile(IFailsafeDevSetting failsafeDevSetting, IPlusCompileBlFactory plusCompilerBlFactory)
			: base(failsafeDevSetting, plusCompilerBlFactory, FCompileStep.Pre)
		{
		}
	}
}
