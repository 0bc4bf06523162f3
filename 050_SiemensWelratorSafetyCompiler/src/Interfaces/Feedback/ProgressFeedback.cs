/*
 * Adds progress reporting and cancel detection on top of a wrapped compile feedback. Progress text
 * and the cancel check use the domain service process state. Sending, cancelling and every message
 * path member delegate to the wrapped feedback, which must also implement IMessagePathFactory.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Feedback;

namespace Siemens.Welrator.Safety.Compiler.Interfaces.Feedback
{
    internal class ProgressFeedback : IProgressFeedback, ICompileFeedback, ITiaFeedback, IProgressCancelFeedback, IMessagePathFactory
    {
        private readonly IDomainServiceProcessState m_DomainServiceProcessState;
        private readonly ICompileFeedback m_CompileFeedback;
        private readonly IMessagePathFactory m_MessagePathFactoryImplementation;

        public ProgressFeedback(IDomainServiceProcessState domainServiceProcessState, ICompileFeedback compileFeedback)
        {
            if (domainServiceProcessState == null) throw new ArgumentNullException("domainServiceProcessState");
            if (compileFeedback == null) throw new ArgumentNullException("compileFeedback");

            m_DomainServiceProcessState = domainServiceProcessState;
            m_CompileFeedback = compileFeedback;
            // The cast happens at construction. A compileFeedback that is not an
            // IMessagePathFactory therefore fails here with InvalidCastException, not at a later
            // message path call.
            m_MessagePathFactoryImplementation = (IMessagePathFactory)m_CompileFeedback;
        }

        #region Implementation of IProgressFeedback
        public void UpdateProgress(string message)
        {
            // Progress is reported only by overwriting ActionInfo on the process state; no
            // feedback entry is sent.
            m_DomainServiceProcessState.ActionInfo = message;
        }

        public void CheckUserCanceledCompile(IUnspecificCpu unspecificCpu)
        {
            // This is a polling point: nothing happens unless the process state is Canceled.
            if (m_DomainServiceProcessState.ActualProcessState == ProcessState.Canceled)
            {
                var cpu = unspecificCpu;
                var section = FeedbackEntryFactory.CreateCpuSection(FeedbackType.Standard, cpu);
                // An error entry in a standard CPU section is built for the given CPU. It is
                // passed to the wrapped feedback's CancelCompile; when the wrapped feedback is a
                // CompileFeedback, that call throws and ends the compile here.
                var feedbackEntry = FeedbackEntryFactory.CreateFeedbackEntry(section, MessageClass.Error, FeedbackMessage.TiaCompilingDrivesOrStopped, cpu);

                CancelCompile(feedbackEntry);
            }
        }
        #endregion

        #region Implementation of ICompileFeedback
        public void Send(IFeedbackEntry[] feedback)
        {
            m_CompileFeedback.Send(feedback);
        }

        public void CancelCompile(IFeedbackEntry feedback)
        {
            m_CompileFeedback.CancelCompile(feedback);
        }

        public void CancelCompile(IEnumerable<IFeedbackEntry> feedbackEntries)
        {
            m_CompileFeedback.CancelCompile(feedbackEntries);
        }

        /// <summary>
        /// Message cells, feedback context and display strategy all come from the wrapped compile
        /// feedback, seen through its IMessagePathFactory side.
        /// </summary>
        public IMessageCell GetMessageCell(IBrowsable messageObject)
        {
            return m_MessagePathFactoryImplementation.GetMessageCell(messageObject);
        }

        public IMessageCell GetMessageCell(IBrowsable messageObject, string group)
        {
            return m_MessagePathFactoryImplementation.GetMessageCell(messageObject, group);
        }

        public IFeedbackContext FeedbackContext
        {
            get { return m_MessagePathFactoryImplementation.FeedbackContext; }
        }

        public DisplayStrategy DisplayStrategy
        {
            get { return m_MessagePathFactoryImplementation.DisplayStrategy; }
        }
        #endregion
    }
}
