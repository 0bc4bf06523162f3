/*
 * Tracks the load-dialog conditions for a failsafe download: module stop, protection password,
 * up-to-date and data-format conditions, plus the two helper setters for the safety-mode
 * deactivation and selective-load-in-stop messages. The CreateInactive methods must run first,
 * because they create the stop and password conditions through the load condition service and
 * store the ids it returns. Set and Reset then switch a condition's client status only while its
 * id is above zero, and they remember the last status to skip repeats. During a refresh cycle,
 * three flags force one more switch and a rebuilt safety-mode setter, and all three are cleared
 * together once each has been marked. A callback registered for the stop condition rechecks both
 * helper messages.
 */
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Tia.LoadService.Factories;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
  internal class LoadConditionSetter : ILoadConditionSetter
  {
    private const string PasswordLoadConditionName = "Password";
    /// <summary>
    /// The same stop condition name is used by SetCondition, SetActionValueToNoAction, DoAction and
    /// both callback registrations, so all of them refer to one condition.
    /// </summary>
    private const string StopPlcLoadConditionName = "StopModule";
    private const string FeedbackContextKey = "FeedbackContext";
    private const string DisplayStrategyKey = "DisplayStrategy";
    private const string ParentMessageCellKey = "ParentMessageCell";
    private const string NeededProtectionLevelKey = "NeededProtectionLevel";
    private const string DeleteStoreKey = "DeleteStore";
    private const string MessageSwIsUpToDateKey = "MessageSwIsUpToDate";
    private const string MessageHwIsUpToDateKey = "MessageHwIsUpToDate";
    private const string UpTodateLoadTypeKey = "UpToDateLoadType";
    
    /// <summary>
    /// Created lazily by GetSafetyModeConditionSetter and kept across calls, except that a pending
    /// refresh replaces it.
    /// </summary>
    private SafetyModeConditionSetter m_SafetyModeConditionSetter;
    /// <summary>
    /// Id returned by SetCondition in CreateStopCondition; it is zero until then, and SetStopPlc
    /// and ResetStopPlc do nothing while it is not positive.
    /// </summary>
    private int m_StopConditionId;
    /// <summary>
    /// The status this class last gave the stop condition, used to skip a repeated change in the
    /// same direction.
    /// </summary>
    private bool m_IsStopConditionSet;
    /// <summary>
    /// Refresh flags mark that a part has been redone in the current refresh cycle. While a cycle
    /// is active and a flag is false, the matching Set or Reset runs, or the setter is rebuilt,
    /// even if the stored status already matches.
    /// </summary>
    private bool m_StopConditionRefreshed;
    private int m_PlcPasswordConditionId;
    private bool m_IsPlcPasswordConditionSet;
    private bool m_PlcPasswordConditionRefreshed;
    private bool m_SafetyPwDialogRefreshed;
    private SelectiveLoadWithStopConditionSetter m_SelectiveLoadWithStopConditionSetter;
    private readonly ILoadServiceBLFactory m_DownloadServiceBLFactory;
    private ILoadServiceData LoadServiceData { get; set; }
    private readonly ILoadConditionService m_LoadConditionService;

    public LoadConditionSetter(ILoadServiceData loadServiceData, ILoadServiceBLFactory downloadFactory, ILoadConditionService loadConditionService)
    {
      m_DownloadServiceBLFactory = downloadFactory;
      m_LoadConditionService = loadConditionService;
      LoadServiceData = loadServiceData;
    }

    private IBrowsable BrowsableOfflineTarget
    {
      // Null when the offline target does not implement IBrowsable, and that null is then passed
      // on to GetMessageCell.
      get { return LoadServiceData.LoadConnection.OfflineTarget as IBrowsable; }
    }

    private bool IsPlcPasswordConditionRefreshNeeded
    {
      get { return FailsafeLoadHandlerBase.RefreshCycleActive && !m_PlcPasswordConditionRefreshed; }
    }

    private bool IsStopConditionRefreshNeeded
    {
      get { return FailsafeLoadHandlerBase.RefreshCycleActive && !m_StopConditionRefreshed; }
    }

    private bool SafetyPwDialogRefreshNeeded
    {
      get { return FailsafeLoadHandlerBase.RefreshCycleActive && !m_SafetyPwDialogRefreshed; }
    }

    public void SetPlcPassword()
    {
      // Runs when the password condition is not yet set or a refresh cycle still needs it; with
      // the condition already set and no refresh cycle, a second call does nothing.
      if (!m_IsPlcPasswordConditionSet || IsPlcPasswordConditionRefreshNeeded)
      {
        if (m_PlcPasswordConditionId > 0)
        {
          m_LoadConditionService.ChangeClientConditionStatus(m_PlcPasswordConditionId, true);
          m_IsPlcPasswordConditionSet = true;
        }
      }
    }

    public void ResetPlcPassword()
    {
      // Mirror of SetPlcPassword: it runs when the condition is set or a refresh is pending, and
      // it clears the flag only after calling the service with a positive id.
      if (m_IsPlcPasswordConditionSet || IsPlcPasswordConditionRefreshNeeded)
      {
        if (m_PlcPasswordConditionId > 0)
        {
          m_LoadConditionService.ChangeClientConditionStatus(m_PlcPasswordConditionId, false);
          m_IsPlcPasswordConditionSet = false;
        }
      }
    }

    public void SetStopPlc()
    {
      if (!m_IsStopConditionSet || IsStopConditionRefreshNeeded)
      {
        if (m_StopConditionId > 0)
        {
          m_LoadConditionService.ChangeClientConditionStatus(m_StopConditionId, true);
          m_IsStopConditionSet = true;
        }
      }
    }

    public void ResetStopPlc()
    {
      if (m_IsStopConditionSet || IsStopConditionRefreshNeeded)
      {
        if (m_StopConditionId > 0)
        {
          m_LoadConditionService.ChangeClientConditionStatus(m_StopConditionId, false);
          m_IsStopConditionSet = false;
        }
      }
    }

    public void CreateInactiveSafetyModeMessages(
      ILoadMessageChecker loadMessageChecker,
      ILoadMessageCategoryLine mainCategoryLine)
    {
      var safetyModeConditionSetter = GetSafetyModeConditionSetter(loadMessageChecker, mainCategoryLine);
      safetyModeConditionSetter.CreateInactiveSafetyModeMessages();

      // Inside an active refresh cycle this turns the dialog flag true when it was false and false
      // when it was true; outside a cycle it always becomes false.
      m_SafetyPwDialogRefreshed = SafetyPwDialogRefreshNeeded;
      // Traced from all three flags false inside a refresh cycle: the dialog flag becomes true,
      // then the password flag becomes true, then the stop flag becomes true and, with the other
      // two already set, all three are cleared again.
      UpdatePlcPasswordConditionRefreshFlags();
      UpdateStopConditionRefreshFlags();
    }

    public void CreateInactiveSelectiveLoadInStopMessage(
      ILoadMessageChecker loadMessageChecker,
      ILoadMessageCategoryLine mainCategoryLine)
    {
      // A new setter is created on every call and replaces the one that CheckSafetyLoadConditions
      // updated before.
      m_SelectiveLoadWithStopConditionSetter = m_DownloadServiceBLFactory.CreateSelectiveLoadWithStopConditionSetter(
        LoadServiceData, loadMessageChecker, mainCategoryLine);
      m_SelectiveLoadWithStopConditionSetter.BuildMessageForSelectiveDownloadWithStopModules();
    }

    public void CheckSafetyLoadConditions()
    {
      // Either setter is still null until its Create method has run, and the null-conditional call
      // skips it.
      m_SafetyModeConditionSetter?.UpdateUiMessage();
      m_SelectiveLoadWithStopConditionSetter?.UpdateUiMessage();
    }

    public void RegisterCallbacks()
    {
      // StopPlcCallback is handed to the service here, and UnregisterCallbacks passes the same
      // method to remove it.
      m_LoadConditionService.RegisterLoadConditionCallback(StopPlcLoadConditionName,
        LoadServiceData.LoadConnection.DomainServiceLoadConnection,
        StopPlcCallback);
    }

    public void UnregisterCallbacks()
    {
      // When both the client session and the connection are null, the service is not called at
      // all.
      if (LoadServiceData.LoadConnection.ClientSession == null && LoadServiceData.LoadConnection.Connection == null)
      {
        return;
      }

      m_LoadConditionService.UnRegisterLoadConditionCallback(StopPlcLoadConditionName,
        LoadServiceData.LoadConnection.DomainServiceLoadConnection,
        StopPlcCallback);
    }

    public void ReInit(ILoadServiceData loadServiceData)
    {
      // Only the data is replaced; condition ids, flags and both helper setters keep their state.
      LoadServiceData = loadServiceData;
    }

    public void SetUpToDateConditionForCurrentSafetyLoadType()
    {
      var loadType = LoadServiceData.FLoadData.LoadData.LoadType;
      var conditionArguments =
        new NameObjectCollection
        {
          {
            UpTodateLoadTypeKey, loadType
          }
        };

      // Only these two load type strings set a condition, and any other load type sets neither
      // up-to-date condition; both calls pass the load type under the UpToDateLoadType key.
      if (loadType == "FAILSAFEOBJECTS")
      {               
        m_LoadConditionService.SetCondition(
          MessageSwIsUpToDateKey,
          LoadServiceData.LoadConnection.DomainServiceLoadConnection,
          LoadServiceData.LoadMessageHeadline,
          conditionArguments);
      }

      if (loadType == "FAILSAFEOBJECTS_HW")
      {
        m_LoadConditionService.SetCondition(
          MessageHwIsUpToDateKey,
          LoadServiceData.LoadConnection.DomainServiceLoadConnection,
          LoadServiceData.LoadMessageHeadline,
          conditionArguments);
      }
    }

    public SetConditionStatus SetDifferentFailsafeDataFormat(NameObjectCollection args)
    {
      // Returns the service's status, so the caller can tell whether the condition was set.
      return m_LoadConditionService.SetCondition("DifferentFailsafeDataFormat",
        LoadServiceData.LoadConnection.DomainServiceLoadConnection, LoadServiceData.LoadMessageHeadline, args);
    }

    public void CreateInactiveStopPlcMessage()
    {
      // Creating the condition and then switching its client status to false leaves it registered
      // but not set.
      CreateStopCondition();
      if (m_StopConditionId > 0)
      {
        m_LoadConditionService.ChangeClientConditionStatus(m_StopConditionId, false);
      }
    }

    public void CreateInactivePlcPasswordMessage()
    {
      CreatePlcPasswordCondition();
      // Like the stop message, this call is guarded by the id check, so a failed creation passes
      // no non-positive id on.
      if (m_PlcPasswordConditionId > 0)
      {
        m_LoadConditionService.ChangeClientConditionStatus(m_PlcPasswordConditionId, false);
      }
    }

    public void SetPlcToStopIfNeeded()
    {
      // Acts only after SetStopPlc has switched the condition on; the parameters are built the
      // same way as when the condition was created.
      if (m_IsStopConditionSet)
      {
        var callbackParameters = new NameObjectCollection
        {
          { FeedbackContextKey, LoadServiceData.MessagePathFactory.FeedbackContext },
          { DisplayStrategyKey, LoadServiceData.MessagePathFactory.DisplayStrategy },
          {
            ParentMessageCellKey, LoadServiceData.MessagePathFactory.GetMessageCell(BrowsableOfflineTarget)
          }
        };
        m_LoadConditionService.DoAction(StopPlcLoadConditionName,
          LoadServiceData.LoadConnection.DomainServiceLoadConnection, callbackParameters);
      }
    }

    public bool IsDeleteStoreConditionSet()
    {
      var setConditionStatus = m_LoadConditionService.GetSetConditionStatus(DeleteStoreKey,
        LoadServiceData.LoadConnection.DomainServiceLoadConnection);
      // Ok and ClientConditionFulfilled both count as set; every other status returns false.
      return setConditionStatus == SetConditionStatus.Ok ||
             setConditionStatus == SetConditionStatus.ClientConditionFulfilled;
    }

    private SafetyModeConditionSetter GetSafetyModeConditionSetter(
      ILoadMessageChecker loadMessageChecker, ILoadMessageCategoryLine mainCategoryLine)
    {
      // A pending refresh replaces the existing setter with a newly created one.
      if (m_SafetyModeConditionSetter == null || SafetyPwDialogRefreshNeeded)
      {
        m_SafetyModeConditionSetter = m_DownloadServiceBLFactory.CreateDeactivateSafetyModeCondition(
          LoadServiceData, loadMessageChecker, mainCategoryLine);
      }

      return m_SafetyModeConditionSetter;
    }

    /// <summary>
    /// Marks the password part as done in the refresh cycle; if the stop and dialog parts are
    /// already done, all three flags are cleared so the next cycle starts fresh.
    /// </summary>
    private void UpdatePlcPasswordConditionRefreshFlags()
    {
      if (FailsafeLoadHandlerBase.RefreshCycleActive)
      {
        m_PlcPasswordConditionRefreshed = true;
        if (m_StopConditionRefreshed && m_SafetyPwDialogRefreshed)
        {
          m_PlcPasswordConditionRefreshed = false;
          m_StopConditionRefreshed = false;
          m_SafetyPwDialogRefreshed = false;
        }
      }
    }

    /// <summary>
    /// Same as the password update with the roles of the two flags swapped.
    /// </summary>
    private void UpdateStopConditionRefreshFlags()
    {
      if (FailsafeLoadHandlerBase.RefreshCycleActive)
      {
        m_StopConditionRefreshed = true;
        if (m_PlcPasswordConditionRefreshed && m_SafetyPwDialogRefreshed)
        {
          m_PlcPasswordConditionRefreshed = false;
          m_StopConditionRefreshed = false;
          m_SafetyPwDialogRefreshed = false;
        }
      }
    }

    private void CreateStopCondition()
    {
      var callbackParameters = new NameObjectCollection
      {
        { FeedbackContextKey, LoadServiceData.MessagePathFactory.FeedbackContext },
        { DisplayStrategyKey, LoadServiceData.MessagePathFactory.DisplayStrategy },
        { ParentMessageCellKey, LoadServiceData.MessagePathFactory.GetMessageCell(BrowsableOfflineTarget) }
      };

      // The service returns the condition id through the out argument, straight into the field
      // that the Set and Reset methods check.
      m_LoadConditionService.SetCondition(StopPlcLoadConditionName,
        LoadServiceData.LoadConnection.DomainServiceLoadConnection, LoadServiceData.LoadMessageHeadline,
        callbackParameters, out m_StopConditionId);
      // Set right after creation; DoAction in SetPlcToStopIfNeeded is the only place in this class
      // that triggers the stop action.
      m_LoadConditionService.SetActionValueToNoAction(StopPlcLoadConditionName,
        LoadServiceData.LoadConnection.DomainServiceLoadConnection);
    }

    private void CreatePlcPasswordCondition()
    {
      // Same arguments as the stop condition, plus a protection level of Full.
      var callbackParameters = new NameObjectCollection
      {
        { FeedbackContextKey, LoadServiceData.MessagePathFactory.FeedbackContext },
        { DisplayStrategyKey, LoadServiceData.MessagePathFactory.DisplayStrategy },
        { ParentMessageCellKey, LoadServiceData.MessagePathFactory.GetMessageCell(BrowsableOfflineTarget) },
        { NeededProtectionLevelKey, NeededProtectionLevel.Full }
      };
      m_LoadConditionService.SetCondition(PasswordLoadConditionName,
        LoadServiceData.LoadConnection.DomainServiceLoadConnection, LoadServiceData.LoadMessageHeadline,
        callbackParameters, out m_PlcPasswordConditionId);
    }

    private void StopPlcCallback(LoadConditionModifiedBaseArgs loadConditionModifiedBaseArgs)
    {
      // Ignores the event arguments and refreshes both helper messages.
      CheckSafetyLoadConditions();
    }
  }
}
