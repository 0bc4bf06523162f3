/*
 * Defines one candidate compile kind. HandlesCompile stores the context in CompileDetermination
 * and then asks the subclass whether it takes this compile, so HandlesCompileInternal can use the
 * context only during or after that call.
 */
using System;

namespace Siemens.Welrator.Safety.Compiler.Plus.Determination
{
  
  internal abstract class CompileDeterminerBase
  {
    public abstract Common.CompileType CompileType { get; }

    protected ICompileDeterminationContext CompileDetermination { get; private set; }

    public virtual bool HandlesCompile(ICompileDeterminationContext compileDetermination)
    {
      if (compileDetermination == null)
      {
        throw new ArgumentNullException("compileDetermination");
      }

      CompileDetermination = compileDetermination;
      return HandlesCompileInternal();
    }

    protected abstract bool HandlesCompileInternal();
  }
}
