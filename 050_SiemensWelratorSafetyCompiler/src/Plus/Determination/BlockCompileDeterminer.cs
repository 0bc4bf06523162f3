/*
 * Chooses the block compile when failsafe blocks but no program are selected and neither the
 * type-creation attribute nor the Khp attribute is set. The base class adds the checks that
 * failsafe is active and compile is not turned off.
 */
using Siemens.Welrator.Safety.Compiler.Common;
using Siemens.Welrator.Safety.Compiler.Plus.Datas;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.Determination
{
  internal class BlockCompileDeterminer : FCompileDeterminerBase
  {
    public override CompileType CompileType
    {
      get
      {
        return CompileType.Block;
      }
    }

    protected override bool HandlesFCompileInternal()
    {
      return IsBlockCompile
          && !CompileDetermination.AttributeCompile4TypeCreationIsSelected
          && !CompileDetermination.AttributeCompile4KhpIsSelected;
    }
  }
}
