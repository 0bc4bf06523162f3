/*
 * Decides whether the load dialog offers an editable checkbox message for deactivating safety
 * mode, and keeps that message in step. CreateInactiveSafetyModeMessages adds the message once and
 * leaves it unchecked, inactive and read-only. UpdateUiMessage makes it editable with a warning
 * status only when all of these hold: the download is selective, no module stop is required or
 * chosen, the failsafe global data allows deactivation, safety mode is active on the device, and
 * the checker flags a relevant message. The online service and the global data are fetched lazily
 * over a failsafe load connection and then cached.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Exceptions;
using Siemens.Welrator.Safety.Tia.LoadService.Factories;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
  internal class SafetyModeConditionSetter
  {
    private readonly ILoadServiceData m_LoadServiceData;
    private readonly ILoadMessageCategoryLine m_MainCategoryLine;
    private readonly ILoadMessageChecker m_LoadMessageChecker;
    private IFailsafeOnlineService m_FailsafeOnlineService;
    private readonly IFOnlineDlc m_FOnlineDlc;
    private readonly ISafetyModeServiceFactory m_SafetyModeServiceFactory;
    private readonly ILoadServiceBLFactory m_DownloadServiceBlFactory;
    private ILoadMessage m_DeactivateSafetyModeMessage;
    private IFOnlineGlobDb m_FOnlineGlobDb;

    public SafetyModeConditionSetter(ILoadServiceData loadServiceData,
      ILoadMessageChecker loadMessageChecker,
      ILoadMessageCategoryLine mainCategoryLine,
      ILoadServiceBLFactory downloadFactory, IFOnlineDlc fOnlineDlc, ISafetyModeServiceFactory safetyModeServiceFactory)
    {
      m_DownloadServiceBlFactory = downloadFactory;
      m_FOnlineDlc = fOnlineDlc;
      m_SafetyModeServiceFactory = safetyModeServiceFactory;
      m_LoadServiceData = loadServiceData;
      m_LoadMessageChecker = loadMessageChecker;
      m_MainCategoryLine = mainCategoryLine;
    }

    private IFOnlineGlobDb FOnlineGlobDb
    {
      get
      {
        // Fetched once and cached; a connection failure is swallowed and leaves the value null, so
        // IsDeactivationAllowedSetting reads false and the next access tries again.
        if (m_FOnlineGlobDb == null)
        {
          try
          {
            m_FOnlineGlobDb = FailsafeOnlineService.GetFOnlineGlobDb(true);
          }
          catch (FOnlineConnectionException)
          {
          }
          finally
          {
            // Temporary connections opened for the read are closed whether the read succeeded or
            // failed.
            FailsafeOnlineService.CloseTemporaryConnections();
          }
        }

        return m_FOnlineGlobDb;
      }
    }

    private IFailsafeOnlineService FailsafeOnlineService
    {
      get
      {
        // Created once per instance; if no failsafe load connection can be obtained, it throws
        // InvalidOperationException instead of returning null.
        if (m_FailsafeOnlineService == null)
        {
          if (!m_FOnlineDlc.TryGetOrCreateLoadConnection(
            m_LoadServiceData.LoadConnection, out var failsafeConnection))
          {
            throw new InvalidOperationException("Cannot create a failsafe load connection.");
          }

          m_FailsafeOnlineService =
            m_FOnlineDlc.GetOrCreateFailsafeOnlineService(failsafeConnection);
        }

        return m_FailsafeOnlineService;
      }
    }

    private bool IsDeactivationAllowedSetting
    {
      // False when the global data could not be read.
      get { return FOnlineGlobDb?.IsDeactivationAllowed ?? false; }
    }

    private bool IsSafetyModeActive
    {
      get
      {
        // Unlike the cached properties, this asks for the safety-mode state synchronously on every
        // access. It is false when there is no factory, and it throws when no failsafe connection
        // can be obtained.
        ISafetyModeService safetyModeService = null;
        if (m_SafetyModeServiceFactory != null)
        {
          if (!m_FOnlineDlc.TryGetOrCreateLoadConnection(
            m_LoadServiceData.LoadConnection, out var failsafeConnection))
          {
            throw new InvalidOperationException("Cannot create a failsafe load connection.");
          }

          safetyModeService =
            m_SafetyModeServiceFactory.GetOrCreateSafetyModeService(failsafeConnection);
        }

        return safetyModeService != null &&
               safetyModeService.GetSafetyModeStateSync() ==
               SafetyModeState.SafetyModeStateActivated;
      }
    }

    private bool IsPlcStopRequired
    {
      get
      {
        // Only the first category line with id StopModules among the parent's messages is checked;
        // any status other than Inactive and Ok means a stop is still required, and no such line
        // means none is required.
        foreach (var plcStopMessage in m_MainCategoryLine.Parent.LoadMessageList.OfType<ILoadMessageCategoryLine>())
        {
          if (plcStopMessage.MessageId.Equals("StopModules"))
          {
            return plcStopMessage.ReadyForLoad != LoadMessageStatus.Inactive && plcStopMessage.ReadyForLoad != LoadMessageStatus.Ok;
          }
        }

        return false;
      }
    }

    private bool IsPlcStopSetByUser
    {
      get
      {
        foreach (var plcStopMessage in m_MainCategoryLine.Parent.LoadMessageList.OfType<ILoadMessageCategoryLine>())
        {
          if (plcStopMessage.MessageId.Equals("StopModules"))
          {
            // Counts as set only when the selected combo box item is 1; with no StopModules line
            // it returns false.
            return plcStopMessage.SelectedComboBoxItem == 1;
          }
        }

        return false;
      }
    }

    public void UpdateUiMessage()
    {
      // The && chain stops at the first false term, so the online reads behind
      // IsDeactivationAllowedSetting and IsSafetyModeActive happen only for a selective download
      // where no stop is required or set.
      if (m_LoadMessageChecker.CurrentDownloadVariant == DownloadVariant.Selective && !IsPlcStopRequired &&
          !IsPlcStopSetByUser && IsDeactivationAllowedSetting && IsSafetyModeActive &&
          m_LoadMessageChecker.CurrentSafetyModeRelevantMessage)
      {
        ToogleCheckboxMessage(true);
      }
      else
      {
        ToogleCheckboxMessage(false);
      }
    }

    public void CreateInactiveSafetyModeMessages()
    {
      var generator = m_DownloadServiceBlFactory.CreateLoadMessageGenerator(m_LoadMessageChecker);
      generator.AddFailsafeCategoryLine(m_MainCategoryLine);
      CreateInactiveSafetyModeMessage(generator);
    }

    private void CreateInactiveSafetyModeMessage(ILoadMessageGenerator generator)
    {
      // The message is created only on the first call; later calls reset the same message to
      // unchecked, inactive and read-only.
      if (m_DeactivateSafetyModeMessage == null)
      {
        m_DeactivateSafetyModeMessage = generator.GenerateSpecialMessage(m_LoadServiceData.LoadConnection.OnlineTarget,
          m_MainCategoryLine, "DisableSafetyMode", m_LoadMessageChecker.CheckCheckbox);
      }

      m_DeactivateSafetyModeMessage.SetInputValue(false.ToString(), true);
      m_DeactivateSafetyModeMessage.ReadyForLoad = LoadMessageStatus.Inactive;
      m_DeactivateSafetyModeMessage.ReadOnly = true;
    }

    private void ToogleCheckboxMessage(bool activate)
    {
      // Before CreateInactiveSafetyModeMessages has run there is no message, so updates are
      // ignored.
      if (m_DeactivateSafetyModeMessage == null)
      {
        return;
      }

      if (activate)
      {
        // Activation also resets the checkbox to unchecked, so the user must tick it again each
        // time it becomes available.
        m_DeactivateSafetyModeMessage.ReadyForLoad = LoadMessageStatus.OkWarning;
        m_DeactivateSafetyModeMessage.SetInputValue(false.ToString(), true);
        m_DeactivateSafetyModeMessage.ReadOnly = false;
      }
      else
      {
        m_DeactivateSafetyModeMessage.SetInputValue(false.ToString(), true);
        m_DeactivateSafetyModeMessage.ReadyForLoad = LoadMessageStatus.Inactive;
        m_DeactivateSafetyModeMessage.ReadOnly = true;
      }

      // this is necessary to update the UI. It is not working without the double enabled toogling. 
      m_DeactivateSafetyModeMessage.Enabled = !m_DeactivateSafetyModeMessage.Enabled;
      m_DeactivateSafetyModeMessage.Enabled = !m_DeactivateSafetyModeMessage.Enabled;
    }
  }
}
