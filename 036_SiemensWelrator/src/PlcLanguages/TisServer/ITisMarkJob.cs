using Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.TisServer
{
    /// <summary>
    /// A mark job of the test and commissioning server: it tells which addresses other jobs (modify, force,
    /// breakpoints) touch.
    /// </summary>
    public interface ITisMarkJob : ITisJob
    {
        ITisJobList BreakJobList { get; }

        bool OutputsEnabled { get; }

        int GetNumberOfModifyingJobs();

        int GetNumberOfCATriggerJobs();

        int GetNumberOfForceValues();

        ITisValueList GetMarks(ITisDataAddress dataAddress, out Marks marks);

        bool GetBreakJob(ITisCodeAddress codeAddress, out TriggerMode triggerMode, out TriggerEvent triggerEvent, out bool conditions);
    }
}
