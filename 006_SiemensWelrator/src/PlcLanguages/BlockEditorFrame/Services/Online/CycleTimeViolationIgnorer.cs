/*
 * Decides whether a cycle time violation (dynamic-loaded or maximum) seen during online debugging
 * may be ignored, and asks the user with a feedback dialog when it is not yet ignored. Ignore
 * flags live in two layers: a field for this instance and a per-target value in the project
 * session data, and the effective set is the OR of both. Before each decision the flags are
 * brought back in line with the feedback service's do-not-show-again state: a flag is dropped when
 * its dialog would show again, and a stale do-not-show-again entry is removed when its flag is
 * unset. Confirming the dialog sets the flag and records a do-not-show-again entry, while
 * cancelling stores nothing.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.Utilities;
using System;
using IFeedbackService = Siemens.Automation.CommonServices.IFeedbackService;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online
{
    internal class CycleTimeViolationIgnorer : ICycleTimeViolationIgnorer
    {
        private static readonly string s_FeedbackServiceId = BlockEditorFrameFeedback.ServiceId;

        private readonly IFeedbackService m_FeedbackService;
        private readonly IFeedbackContext m_FeedbackContext;
        private readonly IProjectSessionData m_ProjectSessionData;
        /// <summary>
        /// Flags accepted for this instance only; a bit set here or in the session layer counts as
        /// ignored.
        /// </summary>
        private IgnoreCycleTimeViolation m_IgnoreCycleTimeViolations;

        private readonly ISwTargetId m_SwTargetId;

        public CycleTimeViolationIgnorer(ISwTargetId targetId, IProjectSessionData projectSessionData, IFeedbackService feedbackService, IFeedbackContext feedbackContext)
        {
            m_SwTargetId = targetId ?? throw new ArgumentNullException(nameof(targetId));
            m_ProjectSessionData = projectSessionData ?? throw new ArgumentNullException(nameof(projectSessionData));
            m_FeedbackService = feedbackService ?? throw new ArgumentNullException(nameof(feedbackService));
            m_FeedbackContext = feedbackContext ?? throw new ArgumentNullException(nameof(feedbackContext));
        }

        public IgnoreCycleTimeViolation UpdateAndGetIgnoreCycleTimeViolations()
        {
            UpdateIgnoreCycleTimeViolations();
            return IgnoreCycleTimeViolations;
        }

        private IgnoreCycleTimeViolation IgnoreCycleTimeViolations
        {
            get
            {
                // Effective flags are the OR of both layers, e.g. instance MaxCycleTimeViolation
                // with session DynamicLoadedTimeViolation yields both.
                return m_IgnoreCycleTimeViolations | m_ProjectSessionData.GetIgnoreCycleTimeViolations(m_SwTargetId);
            }
        }

        /// <summary>
        /// The flag always goes into the instance layer; the session value for m_SwTargetId is
        /// read, OR-ed and written back only on request, so its other bits stay unchanged.
        /// </summary>
        private void SetIgnoreCycleTimeViolation(IgnoreCycleTimeViolation ignoreFlag, bool forWholeProjectSessionForCurrentTarget)
        {

            m_IgnoreCycleTimeViolations |= ignoreFlag;

            if (forWholeProjectSessionForCurrentTarget)
            {
                var ignoreCycleTimeViolations = m_ProjectSessionData.GetIgnoreCycleTimeViolations(m_SwTargetId);
                ignoreCycleTimeViolations |= ignoreFlag;
                m_ProjectSessionData.SetIgnoreCycleTimeViolations(m_SwTargetId, ignoreCycleTimeViolations);
            }
        }

        private void ResetIgnoreCycleTimeViolation(IgnoreCycleTimeViolation ignoreFlag)
        {
            // Clears the bit in both layers unconditionally and leaves the other session bits as
            // they were.
            m_IgnoreCycleTimeViolations &= ~ignoreFlag;

            var ignoreCycleTimeViolations = m_ProjectSessionData.GetIgnoreCycleTimeViolations(m_SwTargetId);
            ignoreCycleTimeViolations &= ~ignoreFlag;
            m_ProjectSessionData.SetIgnoreCycleTimeViolations(m_SwTargetId, ignoreCycleTimeViolations);
        }

        private void UpdateIgnoreCycleTimeViolations()
        {
            UpdateIgnoreCycleTimeViolation(IgnoreCycleTimeViolation.DynamicLoadedTimeViolation, BlockEditorFrameFeedback.MessageIdDebugWatchjobAbortedWatchdogDyn);

            UpdateIgnoreCycleTimeViolation(IgnoreCycleTimeViolation.MaxCycleTimeViolation, BlockEditorFrameFeedback.MessageIdDebugWatchjobAbortedWatchdog);
        }

        /// <summary>
        /// Compares whether the flag is set with whether the dialog for messageId would be shown;
        /// only the two mismatched combinations change anything, and the two consistent ones are
        /// left alone.
        /// </summary>
        private void UpdateIgnoreCycleTimeViolation(IgnoreCycleTimeViolation ignoreFlag, string messageId)
        {
            var ignoreTimeViolationSet = IgnoreCycleTimeViolations.HasFlag(ignoreFlag);

            var feedbackId = new FeedbackId(s_FeedbackServiceId, messageId);
            var showDialog = !m_FeedbackService.GetDoNotShowAgainState(feedbackId);

            // Ignored, but the do-not-show-again state is gone, so the dialog should appear again
            // and the flag is dropped.
            if (ignoreTimeViolationSet && showDialog)
            {
                ResetIgnoreCycleTimeViolation(ignoreFlag);
            }
            else if (!ignoreTimeViolationSet && !showDialog)
            {
                // Not ignored, yet do-not-show-again is set, for example after
                // ResetAllIgnoreCycleTimeViolations(true); the entry is removed so the dialog is
                // no longer suppressed.
                m_FeedbackService.RemoveDoNotShowAgain(feedbackId);
            }
        }

        public void ResetAllIgnoreCycleTimeViolations(bool forWholeProjectSession)
        {
            // Clearing only the instance layer leaves session-wide ignores in effect, and true
            // also zeroes the stored flags for this target. Do-not-show-again entries are not
            // touched here; the next update removes those whose flag is no longer set.
            m_IgnoreCycleTimeViolations = 0;
            if (forWholeProjectSession)
            {
                m_ProjectSessionData.SetIgnoreCycleTimeViolations(m_SwTargetId, 0);
            }
        }

        public bool ShouldDynamicCycleTimeViolationBeIgnored()
        {
            return ShouldCycleTimeViolationBeIgnored(IgnoreCycleTimeViolation.DynamicLoadedTimeViolation,
                        BlockEditorFrameFeedback.MessageIdDebugWatchjobAbortedWatchdogDyn,
                        BlockEditorFrameFeedback.TitleIdDebugWatchjobAbortedWatchdogDyn);
        }

        public bool ShouldMaxCycleTimeViolationBeIgnored()
        {
            return ShouldCycleTimeViolationBeIgnored(IgnoreCycleTimeViolation.MaxCycleTimeViolation,
                        BlockEditorFrameFeedback.MessageIdDebugWatchjobAbortedWatchdog,
                        BlockEditorFrameFeedback.TitleIdDebugWatchjobAbortedWatchdog);
        }

        /// <summary>
        /// Shows a message dialog unless the cycle time violation is already ignored and returns whether it should be ignored.
        /// Returns false, if the dialog is cancelled.
        /// </summary>
        private bool ShouldCycleTimeViolationBeIgnored(IgnoreCycleTimeViolation ignoreFlag, string messageId, string titleId)
        {
            // Synchronising first means that a cleared do-not-show-again state reopens the dialog
            // even for a violation ignored earlier.
            if (UpdateAndGetIgnoreCycleTimeViolations().HasFlag(ignoreFlag))
            {
                return true;
            }

            var messageCell = ShowMessageBox(DisplayStrategy.Dialog, messageId, titleId);

            // Cancel stores nothing and leaves no do-not-show-again entry, so the next violation
            // asks again.
            if (messageCell.ConfirmationResult == Automation.CommonServices.FeedbackService.ConfirmationResult.Cancel)
            {
                return false;
            }

            // The dialog's check value decides whether the ignore is also stored session-wide for
            // this target; the instance keeps it either way.
            SetIgnoreCycleTimeViolation(ignoreFlag, messageCell.DisplayAgainCheckValue);

            var feedbackId = new FeedbackId(s_FeedbackServiceId, messageId);
            // Recording do-not-show-again matches the newly set flag, so the next
            // UpdateIgnoreCycleTimeViolation leaves both as they are.
            m_FeedbackService.AddDoNotShowAgainEntry(feedbackId);

            return true;
        }

        /// <summary>
        /// Builds a dialog feedback from the message and title resource ids, logs it in the stored
        /// feedback context and returns the cell whose confirmation result and check value the
        /// caller reads.
        /// </summary>
        private IMessageCell ShowMessageBox(DisplayStrategy displayStrategy, string messageId, string titleId)
        {
            IFeedback msg = new FeedbackBuilder()
                            .SetMessageId(messageId)
                            .SetServiceId(BlockEditorFrameFeedback.ServiceId)
                            .SetTitle(new Automation.Basics.MultiLanguageString(titleId, typeof(FeedbackResources)))
                            .SetDisplayStrategy(displayStrategy)
                            .Build();

            var result = msg.Log(m_FeedbackContext);
            return result;
        }

       
    }
}
