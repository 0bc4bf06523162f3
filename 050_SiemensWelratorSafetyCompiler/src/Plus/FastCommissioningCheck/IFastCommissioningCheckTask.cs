/*
 * A single fast commissioning check: CheckLocation names its stage, PreCompile or MainCompile, and
 * Check reports its findings as feedback entries.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Plus.FastCommissioningCheck.Context;
using Siemens.Welrator.Safety.Interface.Feedback;

namespace Siemens.Welrator.Safety.Compiler.Plus.FastCommissioningCheck
{
    internal interface IFastCommissioningCheckTask
    {
        FastCommissioningCheckLocation CheckLocation { get; }

        IEnumerable<IFeedbackEntry> Check(IFastCommissioningCheckContext context);
    }
}
