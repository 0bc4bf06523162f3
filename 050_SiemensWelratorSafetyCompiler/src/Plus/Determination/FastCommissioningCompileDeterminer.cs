/*
 * Chooses the fast-commissioning delta compile when a program is selected, delta is requested, and
 * the F-CPU program settings set fast commissioning to fast. Any request it accepts also meets the
 * delta condition.
 */
using Siemens.Welrator.Safety.Compiler.Common;
using Siemens.Welrator.Safety.Compiler.Plus.Datas;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.Determination
{
  internal class FastCommissioningCompileDeterminer : FCompileDeterminerBase
  {
    public override CompileType CompileType
    {
      get
      {
        return CompileType.FastCommissioningDelta;
      }
    }

    protected override bool HandlesFCompileInternal()
    {
      return IsProgramCompile && CompileDetermination.HasUserSelectedDelta && CompileDetermination.IsFastCommissioningSetToFast;
    }
  }
}
