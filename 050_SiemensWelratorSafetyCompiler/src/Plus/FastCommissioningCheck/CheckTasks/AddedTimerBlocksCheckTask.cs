/*
 * Runs the base class check against instances of the listed library blocks by returning their
 * names; each read of the property builds a new set.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Plus.FastCommissioningCheck.CheckTasks.ReferenceInconsistencyDetection;

namespace Siemens.Welrator.Safety.Compiler.Plus.FastCommissioningCheck.CheckTasks
{
    internal class AddedTimerBlocksCheckTask : AddedLibraryBlocksCheckTaskBase
    {
        protected override HashSet<string> BlockNamesToCheck => new HashSet<string>{"F_TP", "F_TON", "F_TOF", "F_ESTOP1", "F_1oo2DI", "F_FDBACK", "F_MUT_P", "F_2H_EN", "F_ACK_OP"};
        public AddedTimerBlocksCheckTask(IReferenceUsageDetector referenceUsageDetector) 
            : base(referenceUsageDetector)
        {
        }
    }
}
