/*
 * Keeps the worst compile return value reported so far, starting at OK; Report only raises it by
 * enum order, and the result counts as valid while it is OK or OK_ObjectInconsistent.
 */
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Safety.Interfaces;

namespace Siemens.Welrator.Safety.Compiler.Plus.Datas
{
  internal class Step7CompileResult : IFCompileResult, IStep7CompileResult
  {
    public Step7CompileResult()
    {
      OverallCompileResult = CompileReturnValue.OK;
    }

    public void Report(CompileReturnValue compileResult)
    {
      if (compileResult > OverallCompileResult)
      {
        OverallCompileResult = compileResult;
      }
    }

    public bool IsValid
    {
      get
      {
        return OverallCompileResult == CompileReturnValue.OK || OverallCompileResult == CompileReturnValue.OK_ObjectInconsistent;
      }
    }

    public CompileReturnValue OverallCompileResult { get; private set; }
  }
}
