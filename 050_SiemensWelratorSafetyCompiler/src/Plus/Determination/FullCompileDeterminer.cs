/*
 * Chooses the full compile when a program is selected and REBUILD_ALL was requested; for program
 * selections this is the opposite of the delta condition.
 */
using Siemens.Welrator.Safety.Compiler.Common;
using Siemens.Welrator.Safety.Compiler.Plus.Datas;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.Determination
{
  internal class FullCompileDeterminer : FCompileDeterminerBase
  {
    public override CompileType CompileType
    {
      get
      {
        return CompileType.Full;
      }
    }

    protected override bool HandlesFCompileInternal()
    {
      return IsProgramCompile && !CompileDetermination.HasUserSelectedDelta;
    }
  }
}
