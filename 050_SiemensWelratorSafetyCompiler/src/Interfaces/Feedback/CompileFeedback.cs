/*
 * Sends compile feedback through the TiaFeedback base and ends a compile by throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Common.BlockGeneration;
using Siemens.Welrator.Safety.Interface.Feedback;

namespace Siemens.Welrator.Safety.Compiler.Interfaces.Feedback
{
    internal class CompileFeedback : TiaFeedback, ICompileFeedback
    {
        public CompileFeedback(Siemens.Automation.DomainServices.IMessagePathFactory messagePathFactory, Siemens.Automation.CommonServices.ICommandProcessor commandProcessor)
            : base(messagePathFactory, commandProcessor)
        {

        }

        public void CancelCompile(IFeedbackEntry feedback)
        {
            // Cancelling works by throwing FailsafeBlockGenerationException with the entry, so
            // this method never returns normally.
            throw new FailsafeBlockGenerationException(feedback);
        }

        public void CancelCompile(IEnumerable<IFeedbackEntry> feedbackEntries)
        {
            if (feedbackEntries == null) throw new ArgumentNullException("feedbackEntries");

            // Materialised once so the input is enumerated a single time.
            var entries = feedbackEntries.ToList();
            if (entries.Count == 0) throw new ArgumentOutOfRangeException("feedbackEntries");

            // All entries except the last are sent as ordinary feedback, and the last one travels
            // in the exception. For example, three entries send two and then throw with the third;
            // a single entry sends an empty array.
            var entriesWithoutLast = new IFeedbackEntry[entries.Count - 1];
            for (var i = 0; i < entries.Count - 1; i++)
                entriesWithoutLast[i] = entries[i];

            Send(entriesWithoutLast);
            CancelCompile(entries.Last());
        }
    }
}
