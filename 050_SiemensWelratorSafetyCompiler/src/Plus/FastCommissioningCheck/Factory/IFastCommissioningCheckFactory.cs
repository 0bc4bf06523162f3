/*
 * Declares the internal factory contract for fast commissioning checks. One member returns a
 * runner. One builds a context from a CPU, a check location, a feedback header entry and a plain
 * tree enumeration. One returns the check tasks for a location.
 */
using Siemens.Welrator.Safety.Compiler.Plus.FastCommissioningCheck.Context;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Compiler.Plus.FastCommissioningCheck.Factory
{
    internal interface IFastCommissioningCheckFactory
    {
        IFastCommissioningCheckRunner GetFastCommissioningCheckRunner();
        IFastCommissioningCheckContext CreateContext(IFCpu cpu, FastCommissioningCheckLocation checkLocation, IFeedbackEntry feedbackEntryFastCommHeader, ITreeEnumeration plainTreeEnumeration);
        /// <summary>
        /// Takes the same FastCommissioningCheckLocation type as CreateContext. The result is an
        /// enumerable, so a location may yield no tasks.
        /// </summary>
        IEnumerable<IFastCommissioningCheckTask> GetCheckTasks(FastCommissioningCheckLocation checkLocation);
    }
}
