/*
 * Holds the F-CPU and a password manager for subclasses, and both are required at construction.
 * HasPassword is true only when the CPU has F-program settings with a non-empty
 * FProgramPasswordPlus.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Security;
using System;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
  internal class PlusPasswordBase
  {
    public bool HasPassword => this.FCpu.HasFProgramSettings && !string.IsNullOrEmpty(this.FCpu.FProgramSettings.FProgramPasswordPlus);

    protected IFCpu FCpu { get; }

    protected IPasswordManager PasswordManager { get; }

    protected PlusPasswordBase(IFCpu cpu, IPasswordManager failsafePasswordManager)
    {
      if (cpu == null)
        throw new ArgumentNullException(nameof (cpu));
      if (failsafePasswordManager == null)
        throw new ArgumentNullException(nameof (failsafePasswordManager));
      this.FCpu = cpu;
      this.PasswordManager = failsafePasswordManager;
    }
  }
}
