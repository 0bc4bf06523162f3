/*
 * Holds the CPU and the root feedback entry that fast commissioning check tasks receive. Both must
 * be non-null and neither can change after construction.
 */
using System;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.FastCommissioningCheck.Context
{
    internal class FastCommissioningCheckContext : IFastCommissioningCheckContext
    {
        public FastCommissioningCheckContext(IFCpu fCpu , Interface.Feedback.IFeedbackEntry feedbackEntryRoot)
        {
            FCpu = fCpu ?? throw new ArgumentNullException(nameof(fCpu));
            FeedbackEntryRoot = feedbackEntryRoot ?? throw new ArgumentNullException(nameof(feedbackEntryRoot));
        }

        public IFCpu FCpu { get; }
        public Interface.Feedback.IFeedbackEntry FeedbackEntryRoot { get; }
    }
}
