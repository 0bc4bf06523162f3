using System;
using Siemens.Automation.Umac.BL.ProjectProtection;
using Siemens.Automation.Umac.BL.ProjectUpgrade.ToVersion15_1;
using Siemens.Welrator.Safety.Convert.Services;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.PostConvert
{
  /// <summary>
  /// Sets STEP 7 password in case it was removed by UMAC to empty again after FO-Conversion happened.
  /// 1.) At first the password was removed in UMAC in FO-Conversion
  /// 2.) Then FO-Conversion made sure F-Password is kept and written back together with F-Programm compilation
  /// 3.) Finally F-Password is set again in UMAC using this class
  /// </summary>
  internal class UpdateUmacWithFPasswordTask : FeatureDependantConvertTask<MainConvertContext>
  {
    private readonly IProjectProtectionService m_ProjectProtectionService;
    private readonly IUmacConvertState m_UmacConvertState;

    public UpdateUmacWithFPasswordTask(IProjectProtectionService projectProtectionService,
      IUmacConvertState umacConvertState, bool isFeatureToggleEnabled)
      : base(isFeatureToggleEnabled)
    {
      m_ProjectProtectionService = projectProtectionService;
      m_UmacConvertState = umacConvertState;
    }

    public override void Run()
    {
      // With the feature toggle off, the task does nothing, even when the UMAC conversion failed.
      if (!m_IsFeatureToggleEnabled)
      {
        return;
      }

      // A failed UMAC conversion aborts the task, so the F-password is never cleared on the basis
      // of an incomplete UMAC state.
      if (!m_UmacConvertState.IsConversionSuccessful())
      {
        throw new InvalidOperationException("UMAC upgrade not successful, update task UpdateUmacWithFPasswordTask canceled");
      }

      // The F-password is cleared only when the project is protected and the F-program has a
      // password. All other cases keep it.
      if (m_ProjectProtectionService.IsProjectProtected && Context.IsFCpu && Context.FCpu.FailsafeProgram.HasPassword)
      {
        Context.FCpu.FailsafeProgram.Password = null;
      }
    }
  }
}
