/*
 * Adapts an IParallelMakeLogger to the legacy IMakeLogging interface. It forwards only the
 * feedback context, display strategy, root message, block message and summary error/warning cells,
 * and every other member throws NotSupportedException. A per-block feedback context can be swapped
 * in through the explicitly implemented IReplacableLoggerForEventing: ReplaceLogger installs it
 * and ResetLogger removes it. While one is installed, FeedbackContext returns it and
 * GetBlockMessage reads its parent message cell, so GetBlockMessage only works between
 * ReplaceLogger and ResetLogger.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Logging;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.UnitPath;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Notification.LegacyEventingAdapters
{
    internal class LoggerForEventing : IMakeLogging, LoggerForEventing.IReplacableLoggerForEventing
    {
        readonly IParallelMakeLogger m_Logger;

        /// <summary>
        /// Block-specific context installed by ReplaceLogger; null means no block is active and
        /// members fall back to the wrapped logger.
        /// </summary>
        IFeedbackContext m_CurrentBlockFeedbackContext;

        internal LoggerForEventing(IParallelMakeLogger logger)
        {
            m_Logger = logger ?? throw new ArgumentNullException(nameof(logger));
            m_CurrentBlockFeedbackContext = null;
        }


        public IFeedbackService Feedback
        {
            // Any legacy caller that touches an unsupported member gets this exception at run time
            // rather than a default value.
            get { throw new NotSupportedException("ParallelCompile: This exception is intended, please contact development"); }
        }


        public IFeedbackContext FeedbackContext
        {
            // Prefers the installed block context; with none installed, the wrapped logger's own
            // context is returned.
            get { return m_CurrentBlockFeedbackContext ?? m_Logger.FeedbackContext; }
        }


        public DisplayStrategy DisplayStrategy
        {
            get { return m_Logger.MessagePathFactory.DisplayStrategy; }
        }

        public IMessageCell RootMessage
        {
            // The hard cast requires the wrapped logger to also implement ILoggerInfoForEventing,
            // otherwise an InvalidCastException is thrown here.
            get { return ((ILoggerInfoForEventing)m_Logger).RootMessage as IMessageCell; }
        }


        public IMessageCell GetBlockMessage()
        {
            // Only an IIecplFeedbackContext carries a parent message cell; no installed context,
            // or a context of another type, ends in the exception below.
            if (m_CurrentBlockFeedbackContext is IIecplFeedbackContext fc)
            {
                return fc.ParentMessageCell;
            }
            throw new NotSupportedException("ParallelCompile: This exception is intended, please contact development");
        }


        public IMessageCell ParentMessage
        {
            get { throw new NotSupportedException("ParallelCompile: This exception is intended, please contact development"); }
        }


        /// <summary>
        /// Both summary cells come from the wrapped logger, not from the installed block context.
        /// </summary>
        public IMessageCell SummaryErrorMessage => m_Logger.GetOrCreateGeneralErrorsMessageCell();

        public IMessageCell SummaryWarningMessage => m_Logger.GetOrCreateGeneralWarningsMessageCell();

        public IMessageCell Log(string messageId, params object[] msgParams)
        {
            throw new NotSupportedException("ParallelCompile: This exception is intended, please contact development");
        }

        public IMessageCell Log(string messageId, MessageCellParameters msgParams)
        {
            throw new NotSupportedException("ParallelCompile: This exception is intended, please contact development");
        }

        public IMessageCell Log(string feedbackServiceId, string messageId, MessageCellParameters msgParams)
        {
            throw new NotSupportedException("ParallelCompile: This exception is intended, please contact development");
        }

        public void LogSingleMessage(string messageId)
        {
            throw new NotSupportedException("ParallelCompile: This exception is intended, please contact development");
        }

        public void LogSingleMessage(IIECPLObject block, string messageId)
        {
            throw new NotSupportedException("ParallelCompile: This exception is intended, please contact development");
        }

        public void LogMessages(IIECPLObject block, IList<IMessageCell> msg)
        {
            throw new NotSupportedException("ParallelCompile: This exception is intended, please contact development");
        }

        public MakeState LogError(string msgId, MessageCellParameters msgParams = null)
        {
            throw new NotSupportedException("ParallelCompile: This exception is intended, please contact development");
        }

        public MakeState LogError(string msgId, ILocationNavigator locationNavigator, params object[] msgParams)
        {
            throw new NotSupportedException("ParallelCompile: This exception is intended, please contact development");
        }

        public MakeState LogError(string serviceId, string msgId, MessageCellParameters parameter = null)
        {
            throw new NotSupportedException("ParallelCompile: This exception is intended, please contact development");
        }

        public MakeState LogWarning(string msgId, MessageCellParameters msgParams = null)
        {
            throw new NotSupportedException("ParallelCompile: This exception is intended, please contact development");
        }

        public MakeState LogWarning(string msgId, ILocationNavigator locationNavigator, params object[] msgParams)
        {
            throw new NotSupportedException("ParallelCompile: This exception is intended, please contact development");
        }

        public ILocationNavigator EditObject(IIECPLObject block = null)
        {
            throw new NotSupportedException("ParallelCompile: This exception is intended, please contact development");
        }

        public ILocationNavigator EditNetwork(ICodeBlock block, int netId, int uid)
        {
            throw new NotSupportedException("ParallelCompile: This exception is intended, please contact development");
        }

        public ILocationNavigator GotoPNV(IIECPLObject block = null, string name = null)
        {
            throw new NotSupportedException("ParallelCompile: This exception is intended, please contact development");
        }

        public ILocationNavigator RunCommand(string commandId, Automation.Basics.MultiLanguageString locationText = null, object commandTarget = null, Automation.Basics.NameObjectCollection commandArgs = null)
        {
            throw new NotSupportedException("ParallelCompile: This exception is intended, please contact development");
        }

        public void Log(IMessageCell message)
        {
            throw new NotSupportedException("ParallelCompile: This exception is intended, please contact development");
        }

        public void RecordAdditionalMessages(ICoreObject block, IList<IMessageCell> msg)
        {
            throw new NotSupportedException("ParallelCompile: This exception is intended, please contact development");
        }

        public void RecordAdditionalMessage(IIECPLObject block, string msgId, ILocationNavigator locNav, params object[] msgParams)
        {
            throw new NotSupportedException("ParallelCompile: This exception is intended, please contact development");
        }

        public void LogBlockInterfaceMessages(CompileResult compileResult)
        {
            throw new NotSupportedException("ParallelCompile: This exception is intended, please contact development");
        }


        /// <summary>
        /// Extra view that a wrapped logger must offer for RootMessage to work.
        /// </summary>
        internal interface ILoggerInfoForEventing
        {
            IMessageCell RootMessage { get; }
        }

        /// <summary>
        /// Lets the owner point this adapter at one block's feedback context and later restore the
        /// default behaviour.
        /// </summary>
        internal interface IReplacableLoggerForEventing
        {
            void ReplaceLogger(IFeedbackContext feedbackCtx);

            void ResetLogger();
        }


        /// <summary>
        /// Explicit implementation, so it is reachable only through an IReplacableLoggerForEventing
        /// reference; null is rejected, and clearing must go through ResetLogger.
        /// </summary>
        void IReplacableLoggerForEventing.ReplaceLogger(IFeedbackContext feedbackCtx)
        {
            m_CurrentBlockFeedbackContext = feedbackCtx ?? throw new ArgumentNullException(nameof(feedbackCtx));
        }

        void IReplacableLoggerForEventing.ResetLogger()
        {
            // After this, FeedbackContext falls back to the wrapped logger and GetBlockMessage
            // throws again.
            m_CurrentBlockFeedbackContext = null;
        }
    }
}
