/*
 * Adds the failsafe preconditions for every subclass: compile must not be turned off and failsafe
 * must be active before HandlesFCompileInternal is asked. A program compile needs a selected
 * program, and a block compile needs blocks and no program, so the two never hold together.
 */
using Siemens.Welrator.Safety.Compiler.Plus.Datas;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.Determination
{
  internal abstract class FCompileDeterminerBase : CompileDeterminerBase
  {
    protected sealed override bool HandlesCompileInternal()
    {
      return (!CompileDetermination.HasCompileTurnedOff && CompileDetermination.IsFailsafeActivated && HandlesFCompileInternal());
    }

    protected bool IsProgramCompile
    {
      get
      {
        return (CompileDetermination.HasProgramSelected);
      }
    }

    protected bool IsBlockCompile
    {
      get
      {
        return (!CompileDetermination.HasProgramSelected  && CompileDetermination.HasFBlocksSelected);
      }
    }

    protected abstract bool HandlesFCompileInternal();
  }
}
