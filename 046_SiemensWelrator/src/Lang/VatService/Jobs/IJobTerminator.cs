using Siemens.Welrator.PlcLanguages.VatService;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.VatService.Jobs
{
    /// <summary>
    /// The job terminator, as its users call it.
    /// </summary>
    public interface IJobTerminator
    {
        bool TryTerminatingRunningJobsWithUserFeedback(IList<IVarTable> peripheralOutputTables, IList<IVarTable> modifyJobTables, IList<IVarTable> modifyFailsafeOperandTables);
    }
}
