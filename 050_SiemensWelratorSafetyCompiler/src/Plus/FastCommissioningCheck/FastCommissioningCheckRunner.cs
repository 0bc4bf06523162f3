/*
 * Runs the given tasks one after another against a single shared context and collects every
 * feedback entry they return into one list, in task order.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Plus.FastCommissioningCheck.Context;
using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Welrator.Safety.Interface.Feedback;

namespace Siemens.Welrator.Safety.Compiler.Plus.FastCommissioningCheck
{
    internal class FastCommissioningCheckRunner : IFastCommissioningCheckRunner
    {
        public IEnumerable<IFeedbackEntry> RunTasks(IEnumerable<IFastCommissioningCheckTask> tasks, IFastCommissioningCheckContext context)
        {
            IList<IFeedbackEntry> entries = new List<IFeedbackEntry>();
            foreach (IFastCommissioningCheckTask task in tasks)
            {
                // An exception thrown by one task stops the loop, so later tasks do not run.
                entries.AddRange(task.Check(context));
            }
            return entries;
        }
    }
}
