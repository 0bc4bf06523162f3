/*
 * Decides whether a download may go ahead while the engineering system runs in external
 * application (Openness) mode. Outside that mode every download is allowed. Inside it, a developer
 * setting, the load handler itself or an external safety client on the target controller can allow
 * the download.
 */
using Siemens.Welrator.Safety.Interface.Common.SafetyClient;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
  internal class OpennessDownloadProhibitionService : IOpennessDownloadProhibitionService
  {
    private readonly ISafetyClientService m_SafetyClientService;
    private readonly IFailsafeDevSetting m_FailsafeDevSetting;
    private readonly IOpennessStateFactoryWrapper m_OpennessStateFactoryWrapper;

    public OpennessDownloadProhibitionService(
      ISafetyClientService safetyClientService,
      IFailsafeDevSetting failsafeDevSetting,
      IOpennessStateFactoryWrapper opennessStateFactory)
    {
      this.m_SafetyClientService = safetyClientService;
      this.m_FailsafeDevSetting = failsafeDevSetting;
      this.m_OpennessStateFactoryWrapper = opennessStateFactory;
    }

    public bool IsDownloadAllowed(IFailsafeLoadBase loadHandler)
    {
      // The checks short-circuit from left to right. The developer setting and the handler are
      // consulted only in external application mode, and the safety client only when all of them
      // refused.
      if (!this.IsOpennessEngineeringMode(loadHandler.LoadServiceData) || this.IsDownloadAllowedViaDeveloperSetting() || this.IsDownloadAllowedWithGivenLoadHandler(loadHandler))
        return true;
      return this.IsDownloadAllowedViaExternalSafetyClient(loadHandler.LoadServiceData);
    }

    private bool IsOpennessEngineeringMode(ILoadServiceData loadServiceData) => ((Siemens.Automation.Openness.State.IEngineeringMode) this.m_OpennessStateFactoryWrapper.CreateEngineeringStateInstance(loadServiceData.LoadCommand.WorkingContext, true)).ExternalApplicationMode;

    private bool IsDownloadAllowedViaDeveloperSetting()
    {
      return this.m_FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.AllowOpennessDownload);
    }

    private bool IsDownloadAllowedWithGivenLoadHandler(IFailsafeLoadBase loadHandler)
    {
      return loadHandler.IsOpennessDownloadAllowed;
    }

    private bool IsDownloadAllowedViaExternalSafetyClient(ILoadServiceData loadServiceData)
    {
      // Only downloads with a card reader slot can be allowed this way; a missing LoadConnection
      // also yields false.
      if (loadServiceData.LoadConnection?.CardReaderSlot == null)
        return false;

      Siemens.Automation.ObjectFrame.ICoreObject offlineTarget = loadServiceData.LoadConnection.OfflineTarget;
      // Requires a controller offline target and an existing external safety client that permits
      // Openness download. A null safety client service yields false.
      return offlineTarget != null && Siemens.Welrator.PlcLanguages.BlockLogic.InternalUtilities.IsControllerTarget(offlineTarget) && (
        (this.m_SafetyClientService?.ExternalSafetyClientExists(offlineTarget) ?? false)
        && this.m_SafetyClientService.IsOpennessDownloadAllowed(offlineTarget));
    }
  }
}
