/*
 * Accepts every request with no checks; it is the catch-all that the factory lists last.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.Determination
{
  internal class NoCompileDeterminer : CompileDeterminerBase
  {
    public override Common.CompileType CompileType
    {
      get
      {
        return Common.CompileType.NoCompile;
      }
    }

    protected override bool HandlesCompileInternal()
    {
      return true;
    }
  }
}
