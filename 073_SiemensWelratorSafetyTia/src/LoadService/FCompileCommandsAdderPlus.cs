/*
 * Decides whether an F-CPU's programs count as consistent before compiling, and supplies the fixed
 * command sequence for compiling. The consistency test chains three checks: the compiled flag (or
 * a developer override), the standard program via the consistency service, then the F program.
 */
using System.Collections.Generic;

using Siemens.Automation.DomainServices;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.LoadService.Factories;
using Siemens.Welrator.Safety.Tia.LoadService.Utilities;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
  internal class FCompileCommandsAdderPlus : FCompileCommandsAdderBase
  {
    private bool IsStdProgramConsistent(IFCpu fCpu)
    {
      return ConsistencyService.IsStandardConsistentBeforeDownload(fCpu);
    }

    public FCompileCommandsAdderPlus(
      IFailsafeDevSetting devSettings,
      IConsistencyCheckService consistencyCheck)
      : base(devSettings, consistencyCheck)
    {
    }

    #region Overrides of FCompileCommandsAdderBase

    protected override bool IsConsistentBeforeCompile(IFCpu fCpu)
    {
      // && short-circuits left to right, so the consistency service is asked only once the F
      // program counts as compiled, and the F check runs only after the standard check passes.
      return FProgramCompiled(fCpu) && IsStdProgramConsistent(fCpu) &&
        IsFProgramConsistent(fCpu);
    }

    protected override IList<string> CompileCommands
    {
      get
      {
        // A new list is built on every get, so a caller that changes it cannot alter later
        // results.
        return new List<string>()
                 {
                   "FENGINEPRE",
                   "FENGINEMAIN",
                   "S7BLOCK_Order400",
                   "FENGINEPOST"
                 };
      }
    }

    protected override bool OnMustCompileCommandsBeAdded(IFCpu fCpu)
    {
      // Every CPU gets the commands, whatever its state.
      return true;
    }

    private bool FProgramCompiled(IFCpu fCpu)
    {
      // With ALWAYS_COMPILE active, the F program counts as compiled even if its flag says
      // otherwise.
      if (DevSettings.IsDeveloperSettingActive(DevelopmentSettings.ALWAYS_COMPILE) == true)
      {
        return true;
      }
      return fCpu.FailsafeProgram.Compiled;
    }
    #endregion
  }
}
