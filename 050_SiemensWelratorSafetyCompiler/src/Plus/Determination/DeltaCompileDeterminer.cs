/*
 * Chooses the delta compile when a program is selected and no REBUILD_ALL was requested. The
 * fast-commissioning determiner shares these conditions and comes before this one in the factory's
 * sequence.
 */
using Siemens.Welrator.Safety.Compiler.Common;
using Siemens.Welrator.Safety.Compiler.Plus.Datas;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.Determination
{
  internal class DeltaCompileDeterminer : FCompileDeterminerBase
  {
    public override CompileType CompileType
    {
      get
      {
        return CompileType.Delta;
      }
    }

    protected override bool HandlesFCompileInternal()
    {
      return IsProgramCompile && CompileDetermination.HasUserSelectedDelta;
    }
  }
}
