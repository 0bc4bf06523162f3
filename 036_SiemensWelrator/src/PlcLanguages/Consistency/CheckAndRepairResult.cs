/*
 * Carries a check-and-repair outcome: a success flag starting true, a repair-exception flag and
 * the root message.
 */
namespace Siemens.Welrator.PlcLanguages.Consistency
{
    public sealed class CheckAndRepairResult
    {
        public CheckAndRepairResult()
        {
            Result = true;
        }

        public bool Result { get; set; }

        public bool ExceptionOccuredDuringRepair { get; set; }

        public ICheckConsistencyInfo RootMessage { get; set; }
    }
}
