/*
 * Wraps a feedback entry in a user-facing failsafe exception. The base class receives the entry's
 * service and message ids, and the entry itself stays readable through FeedbackEntry.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;

namespace Siemens.Welrator.Safety.Compiler.Common
{
    class FCompilerUserException : FailsafeUserException
    {
        public IFeedbackEntry FeedbackEntry
        {
            get;
            private set;
        }

        public FCompilerUserException(IFeedbackEntry feedbackEntry)
            : base(feedbackEntry.ServiceId, feedbackEntry.MessageId)
        {
            if (feedbackEntry == null)
                throw new ArgumentNullException("feedbackEntry");
            
            FeedbackEntry = feedbackEntry;
        }
    }
}
