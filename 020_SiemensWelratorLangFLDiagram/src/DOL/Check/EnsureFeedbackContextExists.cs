/*
 * Scopes a feedback context for one syntax check: the constructor gives the error logger a new
 * context only when the logger has none, and Dispose removes it again, so the type fits a using
 * block. The context comes from the PLC feedback service, reached by casting the object to
 * ITargetInfoProvider. It is named from the block's type, number and name, and set to collect
 * messages.
 */
using System;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check

{
    internal sealed class EnsureFeedbackContextExists : IDisposable
    {
        /// <summary>
        /// Makes repeated Dispose calls no-ops.
        /// </summary>
        private bool disposed;
        private readonly IIECPLObject m_IECPLObject;
        private readonly IErrorLogger m_ErrorLogger;
        private IFeedbackContext m_FeedbackContext;

        public EnsureFeedbackContextExists(IIECPLObject iecplObject, IErrorLogger errorLogger)
        {
            if (iecplObject == null)
            {
                throw new ArgumentNullException("iecplObject");
            }
            if (errorLogger == null)
            {
                throw new ArgumentNullException("errorLogger");
            }
            this.m_IECPLObject = iecplObject;
            this.m_ErrorLogger = errorLogger;
            this.EnsureErrorLoggerKnowsFeedbackContext();
        }

        private void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                // Clears the logger only when this instance created the context, so a context the
                // caller set beforehand survives disposal.
                if (disposing && this.m_FeedbackContext != null)
                {
                    this.m_ErrorLogger.FeedbackContext = null;
                    this.m_FeedbackContext = null;
                }
                this.disposed = true;
            }
        }

        private void EnsureErrorLoggerKnowsFeedbackContext()
        {
            // When a context already exists, m_FeedbackContext stays null and Dispose later does
            // nothing.
            if (this.m_ErrorLogger != null && this.m_ErrorLogger.FeedbackContext == null)
            {
                this.m_FeedbackContext = GetNewFeedbackContext(this.m_IECPLObject);
                this.m_ErrorLogger.FeedbackContext = this.m_FeedbackContext;
            }
        }

        private static IFeedbackContext GetNewFeedbackContext(IIECPLObject iecplObject)
        {
            IFeedbackContext fc = null;
            if (iecplObject != null)
            {
                // For example, block type FB, number 12 and name Motor give the name
                // FLDSyntaxCheck_FB12_Motor.
                fc = GetFeedbackService(iecplObject).CreateFeedbackContext(string.Format("FLDSyntaxCheck_{0}{1}_{2}",
                    iecplObject.Blocktype, iecplObject.Number, iecplObject.Name));
                fc.InitActiveMessageList();
                fc.SetShallAddToMessageList(true);
            }
            return fc;
        }

        private static IFeedbackService GetFeedbackService(IIECPLObject iecplObject)
        {
            // Throws InvalidCastException if the object does not implement ITargetInfoProvider.
            ITargetInfoProvider targetInfo = (ITargetInfoProvider)iecplObject;
            return targetInfo.PLC.Services.Feedback;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
