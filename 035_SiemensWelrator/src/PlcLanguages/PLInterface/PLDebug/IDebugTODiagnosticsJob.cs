using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

/// <summary>
/// Job that streams TO diagnostic recordings in buffers from the device.
/// </summary>
[PublicUse()]
public interface IDebugTODiagnosticsJob : IDebugJob
{
    /// <summary>
    /// Ask the service to start reading the job.
    /// The reading happens in the X-Tool.
    /// </summary>
    /// <param name="startAtCurrent">ActTimeStampAtStart
    /// Job execution mode that controls the reading start point in terms of recording time.
    /// Reading start point is estimated by the system regarding "Module/Offset" and "Max. BlockPath" parameters of the TO diagnostics Job. </param>
    /// <param name="readJobId">Job identifier assigned by consistent device. </param>
    /// <returns>true for success.</returns>
    bool StartReading(bool startAtCurrent, out ulong readJobId);

    /// <summary>
    /// Stops reading from the server.
    /// </summary>
    /// <returns>true for success.</returns>
    bool StopReading();

    /// <summary>
    /// Links this job to a trace job so that both are read together.
    /// </summary>
    void AssociateWith(IDebugJob traceJob);

    /// <summary>
    /// Tries to recreate the diagnostics job where id is identical with jobID
    /// This method would be called when applicationDoamin crashes.
    /// This method try to recreate the diagnostics job on the target server where the jobID parameter is equal to the job id of the job.
    /// This method also assumes that the job already existed on the target before but the diagnostics server or the application domain restarted.
    /// </summary>
    /// <param name="jobID">Job id</param>
    /// <returns>true for success.</returns>
    bool Recreate(uint jobID);

    /// <summary>
    /// Call repeatedly after StartReading to drain the buffers one after another.
    /// </summary>
    IDebugProfilingResultBuffer GetNextBuffer();

    /// <summary>
    /// recovery problem when jobabortedEvent happen
    /// </summary>
    /// <returns>true for success</returns>
    bool AbortReading();
};
