/*
 * Satisfies ICompileUnitActivator by wrapping the given code block in a new ActivateUnitCompiler,
 * which is handed back as the IDisposable result.
 */
using System;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Compiler.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Compiler.DOL.BlockLogic.Compiler
{
  internal class CompileUnitActivator : ICompileUnitActivator
  {
    IDisposable ICompileUnitActivator.ActivateCompileUnits(ICodeBlock codeBlock)
    {
      return new ActivateUnitCompiler(codeBlock);
    }
  }
}
