/*
 * Decides whether a binary value may be toggled online by asking the user through the feedback
 * service, and remembers the answer once the message cell reports its display-again check value as
 * set. The constructor subscribes to the stop-monitoring adapter's MonitoringStopped event, and
 * that handler resets the cached answer to false and re-enables the question. Dispose removes the
 * subscription, so after it a monitoring stop no longer resets the cached answer.
 */
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.FeedbackService;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online
{
  public sealed class AskUserToAllowTogglingFeedback : IAskUserToAllowToggling, IDisposable
  {
    private readonly IFeedbackContext m_FeedbackContext;
    private IStopMonitoringAdapter m_StopMonitoringAdapter;
    private bool m_AllowToggleValue;
    /// <summary>
    /// Starts true so the first call to MayToggleBinaryValue always shows the question.
    /// </summary>
    private bool m_ShowAskToggleValueDialog = true;

    public AskUserToAllowTogglingFeedback(IFeedbackContext feedbackContext, IStopMonitoringAdapter stopMonitoringAdapter)
    {
      if (feedbackContext == null)
        throw new ArgumentNullException(nameof (feedbackContext));
      if (stopMonitoringAdapter == null)
        throw new ArgumentNullException(nameof (stopMonitoringAdapter));
      this.m_FeedbackContext = feedbackContext;
      this.m_StopMonitoringAdapter = stopMonitoringAdapter;
      this.m_StopMonitoringAdapter.MonitoringStopped += new EventHandler(this.OnMonitoringStopped);
    }

    public void Dispose()
    {
      // The adapter is cleared below, so a second Dispose returns here without unsubscribing
      // twice.
      if (this.m_StopMonitoringAdapter == null)
        return;
      this.m_StopMonitoringAdapter.MonitoringStopped -= new EventHandler(this.OnMonitoringStopped);
      this.m_StopMonitoringAdapter = (IStopMonitoringAdapter) null;
    }

    public bool MayToggleBinaryValue()
    {
      // The feedback is built on every call, even when no dialog is shown and the cached answer is
      // returned.
      IFeedback feedback = new FeedbackBuilder().SetMessageId(BlockEditorFrameFeedback.MessageIdAskToggleValue).SetServiceId(BlockEditorFrameFeedback.ServiceId).SetTitle(new MultiLanguageString("Msg_AskToggleValue", typeof (FeedbackResources))).SetDisplayStrategy(DisplayStrategy.ShowManyAsCollectiveDialog).Build();
      if (this.m_ShowAskToggleValueDialog)
      {
        IMessageCell messageCell = feedback.Log(this.m_FeedbackContext);
        // Once DisplayAgainCheckValue comes back true, later calls skip the dialog and return the
        // stored answer until monitoring stops.
        this.m_ShowAskToggleValueDialog = !messageCell.DisplayAgainCheckValue;
        // Only Option2 counts as permission; any other confirmation result denies the toggle and
        // is cached as false.
        this.m_AllowToggleValue = messageCell.ConfirmationResult == ConfirmationResult.Option2;
        return this.m_AllowToggleValue;
      }
      return this.m_AllowToggleValue;
    }

    private void OnMonitoringStopped(object sender, EventArgs e)
    {
      // Forgets the answer and asks again on the next call, so a choice never carries over into a
      // new monitoring session.
      this.m_AllowToggleValue = false;
      this.m_ShowAskToggleValueDialog = true;
    }
  }
}
