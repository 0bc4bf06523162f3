/*
 * Prepares the failsafe data of a controller in two stages. Setup works on the raw controller core
 * object: if no failsafe info exists yet, it creates one, attaches program settings to it and
 * writes a fixed safety system version into them, and it leaves an existing failsafe info
 * untouched. Initialize works on the failsafe CPU wrapper: it registers a package container with
 * release management and sets the local data length to the library minimum. It then stores the
 * highest available safety system version and switches the safety system library to that version.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Model;
using System;

namespace Siemens.Welrator.Safety.Common.FEngineDlc
{
  internal class FCpuModelEnvironment : IModelEnvironment
  {
    private readonly ILibraryKnowHowPlus m_LibraryKnowHowPlus;
    private readonly IFailsafeReleaseManagementService m_ReleaseManagementService;
    private readonly IFailsafeLibraryService m_FailsafeLibraryService;
    private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;

    /// <summary>
    /// Only the LibraryKnowHowPlus that the factory returns at construction time is kept. None of
    /// the arguments are null-checked, and a null failsafeKnowHowFactory throws
    /// NullReferenceException on this first access.
    /// </summary>
    public FCpuModelEnvironment(
      IFailsafeKnowHowFactory failsafeKnowHowFactory,
      IFailsafeReleaseManagementService releaseManagementService,
      IFailsafeLibraryService failsafeLibraryService,
      IFailsafeObjectFactory failsafeObjectFactory)
    {
      m_LibraryKnowHowPlus = failsafeKnowHowFactory.LibraryKnowHowPlus;
      m_ReleaseManagementService = releaseManagementService;
      m_FailsafeLibraryService = failsafeLibraryService;
      m_FailsafeObjectFactory = failsafeObjectFactory;
    }

    public void Setup(ICoreObject controllerTarget)
    {
      if (controllerTarget == null)
        throw new ArgumentNullException(nameof (controllerTarget));
      ICoreObject coreObject = Helper.BusinessLogicHelper.GetFailsafeInfoCore(controllerTarget, m_FailsafeObjectFactory);
      // An existing failsafe info, including an online one that has been mapped to its offline
      // object, stops Setup here, so calling Setup again does not create a second info object.
      if (coreObject != null)
        return;
      coreObject = FailsafeInfo.CreateInstance(controllerTarget.Context, controllerTarget);
      SetSafetySystemVersion(FailsafeProgramSettings.CreateInstance(coreObject.Context, coreObject));
    }

    public void Initialize(IFCpu fCpu)
    {
      if (fCpu == null)
        throw new ArgumentNullException(nameof (fCpu));
      m_ReleaseManagementService.AddPackageContainer(fCpu);
      fCpu.FProgramSettings.LocaldataLength = m_LibraryKnowHowPlus.GetLocalDataMinimum(fCpu);
      SetLibVersions(fCpu);
    }

    [Obsolete("Use fom instead")]
    private void SetSafetySystemVersion(ICoreObject programSetting)
    {
      // The enum value is stored as its name string, so the setting holds the text form of
      // SafetySystemId.V20 and not a number.
      programSetting.GetAttributeSet<IFailsafeProgramSettings>().SafetySystemVersion = SafetySystemId.V20.ToString();
    }

    private void SetLibVersions(IFCpu fCpu)
    {
      string systemVersionForSimTime = m_LibraryKnowHowPlus.GetHighestAvailableSafetySystemVersion(fCpu);
      // A null or empty version means no safety system version is available for this CPU. The
      // method then throws FailsafeUserException with MSG1210 before the stored version or the
      // library is changed, although Initialize has already set LocaldataLength by this point.
      if (string.IsNullOrEmpty(systemVersionForSimTime))
        throw new FailsafeUserException("Compiler", FeedbackMessage.MSG1210, new MultilingualText[0]);
      // The version is written before the library switch, so if the switch throws, the settings
      // already hold the new version.
      fCpu.FProgramSettings.SafetySystemVersion = systemVersionForSimTime;
      m_FailsafeLibraryService.CommonServices.SwitchSafetySystemLibraryVersionTo(fCpu, systemVersionForSimTime);
    }
  }
}
