/*
 * Runs the F-Plus compile for the main step. All the work comes from the shared base, configured
 * with FCompileStep.Main, and the override asks for the Step 7 compile result to be analyzed
 * afterwards.
 */
using Siemens.Welrator.Safety.Compiler.CompileSelectors.Step;
using Siemens.Welrator.Safety.Compiler.Plus.Factory;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile
{
   internal class FPlusMainCompile : FPlusCompileServiceBase
   {
      public FPlusMainCompile(IFailsafeDevSetting failsafeDevSetting, IPlusCompileBlFactory plusCompilerBlFactory)
         : base(failsafeDevSetting, plusCompilerBlFactory, FCompileStep.Main)
      {
      }

      protected override bool NeedStep7CompileResultAnalyzing
      {
         get { return true; }
      }
   }
}
