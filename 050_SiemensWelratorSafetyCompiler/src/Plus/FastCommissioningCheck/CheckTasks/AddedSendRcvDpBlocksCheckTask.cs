/*
 * Adds the instances of the F_SENDDP and F_RCVDP library blocks to the base class check by
 * returning their names as the set to test.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Plus.FastCommissioningCheck.CheckTasks.ReferenceInconsistencyDetection;

namespace Siemens.Welrator.Safety.Compiler.Plus.FastCommissioningCheck.CheckTasks
{
    internal class AddedSendRcvDpBlocksCheckTask : AddedLibraryBlocksCheckTaskBase
    {
        protected override HashSet<string> BlockNamesToCheck => new HashSet<string>{"F_SENDDP", "F_RCVDP"};
        public AddedSendRcvDpBlocksCheckTask(IReferenceUsageDetector referenceUsageDetector) 
            : base(referenceUsageDetector)
        {
        }
    }
}
