/*
 * Turns an online multi-ES subscription status into user feedback messages logged through the
 * feedback service's default context. Callers get the private handler as a callback delegate
 * through ShowMessageCallback. The handler logs one success message when the status equals Ok.
 * Otherwise it tests the status for two separate flags and logs a warning for each flag that is
 * present. Every message carries the offline target's name as a parameter.
 */
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using System;

namespace Siemens.Welrator.Safety.Tia.OnlineService.EventHandler
{
    internal class MultiEsChangeFeedbackProvider : IMultiEsChangeFeedbackProvider
    {
        /// <summary>
        /// Taken once from the feedback service in the constructor; every message from this
        /// instance is logged through this context.
        /// </summary>
        private readonly IFeedbackContext m_FeedbackContext;

        public MultiEsChangeFeedbackProvider(IFeedbackService feedbackService)
        {
            m_FeedbackContext = feedbackService.DefaultContext;
        }
        /// <summary>
        /// Exposes the private handler as a delegate, so callers report a status without knowing
        /// how the messages are built or logged.
        /// </summary>
        public Action<OnlineMultiEsSubscriptionStatus, ICoreObject> ShowMessageCallback
        {
            get
            {
                return ShowFeedbackMessageToUser;
            }
        }

        private void ShowFeedbackMessageToUser(OnlineMultiEsSubscriptionStatus status, ICoreObject offlineTarget)
        {
            // Ok is matched by exact equality, so only the plain Ok value yields the success
            // message, and the early return skips both warning checks.
            if (MultiEsSubscriptionStatusHasNoErrors(status))
            {
                var warningMessageId = "S7F_ONLINE_MULTI_ES_Subscription_Succeeded";
                ShowMessageForSucceeded(offlineTarget, warningMessageId);
                return;
            }

            // The two flag tests are independent: a status carrying both flags logs two warnings,
            // and a non-Ok status carrying neither flag logs nothing.
            if (CheckOnlineMultiEsSubscriptionStatus(status,
                OnlineMultiEsSubscriptionStatus.FProgChangeNotSupported))
            {
                var warningMessageId = "S7F_ONLINE_WARN_MULTI_ES_FPROG_CHANGE";
                ShowMessageForWarning(offlineTarget, warningMessageId);
            }

            if (CheckOnlineMultiEsSubscriptionStatus(status, OnlineMultiEsSubscriptionStatus.SafetyModeChanged))
            {
                var warningMessageId = "S7F_ONLINE_WARN_MULTI_ES_SM_CHANGE";
                ShowMessageForWarning(offlineTarget, warningMessageId);
            }

        }

        private bool CheckOnlineMultiEsSubscriptionStatus(OnlineMultiEsSubscriptionStatus currentStatus, OnlineMultiEsSubscriptionStatus expectedStatus)
        {
            return currentStatus.HasFlag(expectedStatus);

        }

        private bool MultiEsSubscriptionStatusHasNoErrors(OnlineMultiEsSubscriptionStatus currentStatus)
        {
            return currentStatus.Equals(OnlineMultiEsSubscriptionStatus.Ok);
        }

        private void ShowMessageForSucceeded(ICoreObject offlineTarget, string warningMessageId)
        {
            // The success message takes the target name as its only value after the leading null.
            var parameters = new MessageCellParameters(null, GetTargetName(offlineTarget));

            ShowMessage(warningMessageId, parameters);
        }

        private void ShowMessageForWarning(ICoreObject offlineTarget, string warningMessageId)
        {
            // Unlike the success message, warnings pass a line break as a further parameter after
            // the target name.
            var parameters = new MessageCellParameters(null, GetTargetName(offlineTarget),
                Environment.NewLine ?? "");

            ShowMessage(warningMessageId, parameters);
        }

        private void ShowMessage(string messageId, MessageCellParameters parameters)

        {
            // All messages share one category string and the Details display strategy; only the
            // message id and parameters differ.
            m_FeedbackContext.Log("FeedbackSafetyTia", messageId, DisplayStrategy.Details, parameters);
        }

        private string GetTargetName(ICoreObject target)
        {
            return target.GetCoreAttributes(true).Name;
        }
    }
}
