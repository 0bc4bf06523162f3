/*
 * Chooses the internal SPL export program compile when a program is selected and its developer
 * setting is active. The base checks that compile is on and failsafe is active still apply.
 */
using Siemens.Welrator.Safety.Compiler.Common;
using Siemens.Welrator.Safety.Compiler.Plus.Datas;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.Determination
{
  internal class InternalSplExportProgramCompileDeterminer : FCompileDeterminerBase
  {
    public override CompileType CompileType
    {
      get
      {
        return CompileType.InternalSplExportProgramCompile;
      }
    }

    protected override bool HandlesFCompileInternal()
    {
      return IsProgramCompile && CompileDetermination.IsInternalSplExportProgramCompileActive;
    }
  }
}
