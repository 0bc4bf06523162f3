/*
 * Walks a job list of the test server: SetToFirst starts over, then each GetNext or GetNextAddress
 * hands out one entry's fields through out parameters and reports a TisResult.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug
{
    /// <summary>
    /// The tis job list of the PLC languages.
    /// </summary>
    public interface ITisJobList
    {
        /// <summary>
        /// Number of entries in the list.
        /// </summary>
        uint Size { get; }

        void SetToFirst();

        TisServer.TisResult GetNext(out string name, out uint jobRid, out TisServer.TisJobType type, out ushort number, out PLInterface.PLDebug.JobCut cut, out PLInterface.PLDebug.JobState state, out byte[] clientData);

        TisServer.TisResult GetNextAddress(out PLInterface.PLDebug.TriggerEvent triggerEvent, out PLInterface.PLDebug.TriggerMode triggerMode, out TisServer.ITisCodeAddress codeAddress, out TisServer.ITisDataAddress dataAddress, out bool conditions);
    }
}
