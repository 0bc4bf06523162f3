/*
 * Adapts a modify handler to the IModifyOperand interface and reports modify outcomes through a
 * feedback context. Each modify call forwards to the handler with a callback routed through
 * HandleEvent. For timeouts and completed modifies, HandleEvent logs a succeeded or failed message
 * box, then passes the job and wrapped args to the caller's handler. Success is read from the job
 * flags of the first value in the job's value list. Dispose disposes the handler and clears the
 * field. A callback arriving after that still logs but no longer reaches the caller's handler.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.TextEditor;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online
{
    public class ModifyOperandWrapper : IModifyOperand
    {
        private VatService.IModifyHandler m_ModifyHandler;
        /// <summary>
        /// Kept for logging only; unlike the handler it is not disposed by this class, so it is
        /// never cleared.
        /// </summary>
        private readonly IFeedbackContext m_FeedbackContext;

        internal ModifyOperandWrapper(VatService.IModifyHandler modifyHandler, IFeedbackContext feedbackContext)
        {
            if (modifyHandler == null)
            {
                throw new ArgumentNullException("modifyHandler");
            }

            if (feedbackContext == null)
            {
                throw new ArgumentNullException("feedbackContext");
            }

            m_ModifyHandler = modifyHandler;
            m_FeedbackContext = feedbackContext;
        }
        
        [SuppressMessage("Microsoft.Usage", "CA1816:CallGCSuppressFinalizeCorrectly",
         Justification = "implements IDisposable Protocol")]
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (disposing && m_ModifyHandler != null)
            {
                m_ModifyHandler.Dispose();
                m_ModifyHandler = null;
            }
        }

        public DebugModifyType CanModify(IOperand operand)
        {
            if (operand == null)
            {
                throw new ArgumentNullException("operand");
            }
            // Same mapping as forcing: Bool operands get ModifyToZeroOrOne, other accepted
            // operands ModifyToValue, rejected ones None.
            if (m_ModifyHandler.CanModify(operand))
            {
                if (operand.Type.TypeClass == TypeClass.Bool)
                {
                    return DebugModifyType.ModifyToZeroOrOne;
                }
                return DebugModifyType.ModifyToValue;
            }

            return DebugModifyType.None;
        }

        public bool ModifyToOne(IOperand operand, EventHandler<ModifyDebugValueArgs> handler)
        {
            if (operand == null)
            {
                throw new ArgumentNullException("operand");
            }

            // The handler argument may be null here, unlike in the force wrapper; HandleEvent
            // skips the call in that case. The sender is cast with as, so a sender that is not an
            // IDebugModifyJob arrives as a null job.
            return m_ModifyHandler.ModifyToOne(operand, (sender, args) => HandleEvent(handler, operand, sender as IDebugModifyJob, args));
        }
        
        public bool ModifyToZero(IOperand operand, EventHandler<ModifyDebugValueArgs> handler)
        {
            if (operand == null)
            {
                throw new ArgumentNullException("operand");
            }

            return m_ModifyHandler.ModifyToZero(operand, (sender, args) => HandleEvent(handler, operand, sender as IDebugModifyJob, args));
        }
 
        public bool ModifyToValue(IOperand operand, EventHandler<ModifyDebugValueArgs> handler)
        {
            if (operand == null)
            {
                throw new ArgumentNullException("operand");
            }

            return m_ModifyHandler.ModifyToValue(operand, (sender, args) => HandleEvent(handler, operand, sender as IDebugModifyJob, args));
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods",
         Justification = "job is expected to be always non-null")]
        private DebugValueJobFlags GetJobFlags(IDebugModifyJob job)
        {
            // A null job yields None, which HasJobSucceeded treats as failure.
            if (job == null)
            {
                return DebugValueJobFlags.None;
            }

            // Only the first entry's flags decide the result; later entries in the list are never
            // read.
            IDebugValueList valueList = job.GetValueList();
            valueList.SetToFirst();
            IDebugValue debugValueComponent = valueList.GetNext();

            return debugValueComponent.JobFlags;
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods",
         Justification = "job is expected to be always non-null")]
        private bool HasJobSucceeded(IDebugModifyJob job)
        {
            // This is an equality test, not a bit test, so a flags value carrying anything besides
            // JobSucceeded counts as failed.
            if (GetJobFlags(job) == DebugValueJobFlags.JobSucceeded)
            {
                return true;
            }

            return false;
        }
        
        private void HandleEvent(EventHandler<ModifyDebugValueArgs> handler, IOperand operand, IDebugModifyJob job, JobResultArgs args)
        {
            string messageId = null;
            // TimeOut logs the failed message. ModifyDone logs the succeeded message only if the
            // job flags report success, otherwise the failed one. Any other result logs nothing
            // but still reaches the caller's handler below.
            switch (args.Result)
            {
                case JobResult.TimeOut:
                    messageId = BlockEditorFrameFeedback.MessageIdModifyNowFailed;
                    break;

                case JobResult.ModifyDone:
                    messageId = HasJobSucceeded(job) ? BlockEditorFrameFeedback.MessageIdModifyNowSucceeded : BlockEditorFrameFeedback.MessageIdModifyNowFailed;
                    break;

                default:
                    // No other JobResults are interesting for this log message
                    break;
            }

            if (messageId != null)
            {
                // The operand's display text is the message's only argument, and the message is
                // shown as a message box.
                Siemens.Welrator.PlcLanguages.Utilities.IFeedback feedback = new Siemens.Welrator.PlcLanguages.Utilities.FeedbackBuilder()
                .SetServiceId(BlockEditorFrameFeedback.ServiceId)
                .SetMessageId(messageId)
                .SetArguments(new object[] { operand.Display() })
                .SetDisplayStrategy(DisplayStrategy.ShowMessageBox)
                .Build();

                feedback.Log(m_FeedbackContext);
            }

            // After Dispose the handler field is null, so late callbacks stop here after logging.
            // A caller that passed no handler also ends here.
            if (m_ModifyHandler == null || handler == null)
            {
                return;
            }

            // The sender given to the caller is the cast job rather than the raw sender, so it may
            // be null.
            handler(job, new ModifyDebugValueArgs(operand, args));
        }
    }
}
