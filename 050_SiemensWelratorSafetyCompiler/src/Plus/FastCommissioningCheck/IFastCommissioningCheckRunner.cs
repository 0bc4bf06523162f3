/*
 * Runs the given fast commissioning check tasks against one shared context and returns the
 * feedback entries they produce.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Plus.FastCommissioningCheck.Context;
using Siemens.Welrator.Safety.Interface.Feedback;

namespace Siemens.Welrator.Safety.Compiler.Plus.FastCommissioningCheck
{
    internal interface IFastCommissioningCheckRunner
    {
        IEnumerable<IFeedbackEntry> RunTasks(IEnumerable<IFastCommissioningCheckTask> tasks, IFastCommissioningCheckContext context);
    }
}
