/*
 * Chooses the type-creation compile for a block selection that has the Compile4TypeCreation
 * attribute set and the Khp attribute clear. This makes it exclusive with the block compile, which
 * needs the first attribute clear.
 */
using Siemens.Welrator.Safety.Compiler.Common;
using Siemens.Welrator.Safety.Compiler.Plus.Datas;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.Determination
{
  internal class Compile4TypeCreationDetermination : FCompileDeterminerBase
  {
    public override CompileType CompileType
    {
      get
      {
        return CompileType.Compile4TypeCreation;
      }
    }

    protected override bool HandlesFCompileInternal()
    {
      return IsBlockCompile
          && CompileDetermination.AttributeCompile4TypeCreationIsSelected
          && !CompileDetermination.AttributeCompile4KhpIsSelected;
    }
  }
}
