using System;
using System.Globalization;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.Services;
using FeedbackConfirmation = Siemens.Automation.CommonServices.FeedbackService.ConfirmationResult;

namespace Siemens.Welrator.Rse.Logic.BusinessLogic
{
    /// <summary>
    /// Reports generation progress to the compile log and advances the overall compile progress bar
    /// in fixed steps.
    /// </summary>
    public class ProgressWrapper : IProgressWrapper
    {
        private readonly IFeedbackLog m_OutputLog;

        private readonly ICompileLogic m_CompileLogic;

        private const long c_OverTotalCompileTime = 2000000;

        private long m_RseTotalCompileTime;

        private long m_Overall1PercentStep;

        private long m_RseSum;

        internal ProgressWrapper(IFeedbackLog compileOutputLog, ICompileLogic logic)
        {
            m_CompileLogic = logic;
            m_OutputLog = compileOutputLog;

            CalculateProgressConstants();
        }

        /// <summary>
        /// Started JobOverallGeneration.
        /// </summary>
        /// <param name="parentCell">The mother cell.</param>
        public IMessageCell StartProgress(IMessageCell parentCell)
        {
            m_OutputLog.Parent = parentCell;

            // The parent is replaced by the logged cell, so later messages nest under the start
            // message instead of under the caller's cell.
            m_OutputLog.Parent = m_OutputLog.Log("MsgEmptyInfoFeedback");

            return m_OutputLog.Parent;
        }

        /// <summary>
        /// Progress has been made. Method called regularly by the controller during compilation.
        /// </summary>
        /// <param name="progressTextResourceId">The message to display</param>
        /// <returns>True, when the user indicated an abort documented by the message state of
        /// the output as cancelled</returns>
        public bool UpdateProgress(string progressTextResourceId)
        {
            IMessageCell progressMessageCell = m_OutputLog.Log(progressTextResourceId);

            // Progress advances before the text is read, so a missing resource still moves the
            // bar.
            IncreaseProgressByOneAnimationStep();

            if (progressMessageCell != null)
            {
                m_CompileLogic.CompileProcessState.ActionInfo = progressMessageCell.Text.ToString(CultureInfo.CurrentUICulture);
            }
            else
            {
                RseHelper.Assert(false, "Feddback cell is null. Feedback id not defined or resource missing? " + progressTextResourceId);
                m_CompileLogic.CompileProcessState.ActionInfo = "Missing feedback message or resource.";
            }

            // Returns true only when a cell exists and it was confirmed as cancelled; a missing
            // cell never counts as an abort.
            return (progressMessageCell != null) && progressMessageCell.ConfirmationResult == FeedbackConfirmation.Cancelled;
        }

        public void Tick()
        {
            IncreaseProgressByOneAnimationStep();
        }

        public IMessageCell EndProgressFeedback(bool canceled, bool success)
        {
            IMessageCell messageCell = null;
            // A failed run logs nothing and returns null, whether or not it was cancelled; a
            // cancel message is only logged when the run still reported success.
            if (!canceled && success)
            {
                messageCell = m_OutputLog.Log("MsgRseGenerationCompleted");
            }
            else if(success)
            {
                if (canceled)
                {
                    messageCell = m_OutputLog.Log("MsgRseGenerationCanceled");
                }
            }
            return messageCell;
        }

        /// <summary>
        /// Start calculation of total progress step sizes
        /// </summary>
        private void CalculateProgressConstants()
        {
            // Each step adds 20000 to the shared progress value; against the 2000000 overall
            // constant that is 1 percent, so 100 steps fill it.
            m_Overall1PercentStep = 20000;
            // Reads the total once at construction, so the cap used by every later step stays
            // fixed for the life of this wrapper.
            m_RseTotalCompileTime = m_CompileLogic.CalculateTotalCompileSize();
        }

        /// <summary>
        /// Increases the progress by one step of 1 percent.
        /// </summary>
        private void IncreaseProgressByOneAnimationStep()
        {
            // Do not exceed the job total when we'll do the next step
            // This is important because there is mathematical uncertainty
            // when we calculate the total job progress; end is reached
            // again only within the next animation step.
            if (m_RseSum + m_Overall1PercentStep <= m_RseTotalCompileTime)
            {
                // The running sum is taken from the returned value, not added locally, so it
                // follows the shared process state. With a total of 50000, steps stop after the
                // sum reaches 40000, since a third step would give 60000.
                m_RseSum = m_CompileLogic.CompileProcessState.IncreaseProgressValue(m_CompileLogic, m_Overall1PercentStep);
            }
        }
    }
}
