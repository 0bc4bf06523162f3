/*
 * Context for fast commissioning check tasks, giving them the F-CPU and the root feedback entry.
 */
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.FastCommissioningCheck.Context
{
    internal interface IFastCommissioningCheckContext
    {
        IFCpu FCpu { get; }
        IFeedbackEntry FeedbackEntryRoot { get; }
    }
}
