/*
 * Manages a confirmation message that the user must tick before a selective download while modules
 * are set to stop. BuildMessageForSelectiveDownloadWithStopModules creates the message disabled.
 * UpdateUiMessage enables it with a warning status when the download is selective, the stop is
 * chosen and the checker flags a relevant message; otherwise it clears and disables it. The check
 * callback turns the warning into Inactive once the input value reads true.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Safety.Tia.LoadService.Factories;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
  internal class SelectiveLoadWithStopConditionSetter
  {
    private readonly ILoadServiceData m_LoadServiceData;
    private readonly ILoadMessageChecker m_LoadMessageChecker;
    private readonly ILoadMessageCategoryLine m_MainCategoryLine;
    private readonly ILoadServiceBLFactory m_DownloadBLFactory;
    private ILoadMessage m_SelectiveLoadAndStopConfirmationMsg;

    private bool IsPlcStopSetByUser
    {
      get
      {
        foreach (var plcStopMessage in m_MainCategoryLine.Parent.LoadMessageList.OfType<ILoadMessageCategoryLine>())
        {
          if (plcStopMessage.MessageId.Equals("StopModules"))
          {
            return plcStopMessage.SelectedComboBoxItem == 1;
          }
        }

        // With no StopModules line in the parent list this returns true, so the confirmation can
        // still be required.
        return true;
      }
    }

    internal SelectiveLoadWithStopConditionSetter(ILoadServiceData loadServiceData, ILoadMessageChecker loadMessageChecker,
      ILoadMessageCategoryLine mainCategoryLine, ILoadServiceBLFactory downloadServiceBlFactory)
    {
      m_LoadServiceData = loadServiceData;
      m_LoadMessageChecker = loadMessageChecker;
      m_MainCategoryLine = mainCategoryLine;
      m_DownloadBLFactory = downloadServiceBlFactory;
    }

    public void BuildMessageForSelectiveDownloadWithStopModules()
    {
      var generator = m_DownloadBLFactory.CreateLoadMessageGenerator(m_LoadMessageChecker);
      generator.AddFailsafeCategoryLine(m_MainCategoryLine);

      // The card reader slot becomes the message target when there is no online target.
      m_SelectiveLoadAndStopConfirmationMsg = generator.GenerateSpecialMessage(
          m_LoadServiceData.LoadConnection.OnlineTarget ?? m_LoadServiceData.LoadConnection.CardReaderSlot,
          m_MainCategoryLine, "SelectiveDownloadWithStopModules",
          CheckSelectiveDownloadWithStopModules);
      // Starts disabled until UpdateUiMessage decides the confirmation is needed. This method must
      // run before UpdateUiMessage, which uses the field without a null check.
      m_SelectiveLoadAndStopConfirmationMsg.Enabled = false;
    }

    private void UserMustConfirmSelectiveDownloadInStop()
    {
      m_SelectiveLoadAndStopConfirmationMsg.ReadyForLoad = LoadMessageStatus.OkWarning;
      m_SelectiveLoadAndStopConfirmationMsg.Enabled = true;
    }

    private void UserMustNotConfirmSelectiveDownloadInStop()
    {
      // Resetting the input to "False" means that a later enable starts unconfirmed.
      m_SelectiveLoadAndStopConfirmationMsg.InputValue = false.ToString();
      m_SelectiveLoadAndStopConfirmationMsg.ReadyForLoad = LoadMessageStatus.Inactive;
      m_SelectiveLoadAndStopConfirmationMsg.Enabled = false;
    }

    private bool CheckSelectiveDownloadWithStopModules(ILoadMessage loadMessage)
    {
      var statusChanged = false;

      if (loadMessage != null &&
          loadMessage.MessageId.Equals("SelectiveDownloadWithStopModules"))
      {
        var oldStatus = loadMessage.ReadyForLoad;
        // "True" marks the confirmation as given (Inactive) and "False" keeps the warning, while
        // bool.Parse throws on any other text. The method returns true only when the status
        // actually changed, for example from OkWarning to Inactive after ticking.
        loadMessage.ReadyForLoad = bool.Parse(loadMessage.InputValue) ? LoadMessageStatus.Inactive : LoadMessageStatus.OkWarning;
        statusChanged = oldStatus != loadMessage.ReadyForLoad;
      }

      return statusChanged;
    }

    public void UpdateUiMessage()
    {
      if (m_LoadMessageChecker.CurrentDownloadVariant == DownloadVariant.Selective && IsPlcStopSetByUser &&
          m_LoadMessageChecker.CurrentSafetyModeRelevantMessage)
      {
        UserMustConfirmSelectiveDownloadInStop();
      }
      else
      {
        UserMustNotConfirmSelectiveDownloadInStop();
      }
    }
  }
}
