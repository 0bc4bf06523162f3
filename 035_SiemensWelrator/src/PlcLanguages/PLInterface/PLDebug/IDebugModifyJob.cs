using System;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

/// <summary>
/// Flag set, so both violations can be ignored at once as MaxCycleTime | DynamicBehavior, which is
/// 3.
/// </summary>
[PublicUse()]
[Flags]
public enum IgnoreCycleTimeViolation
{
    None = 0,
    MaxCycleTime = 0x00000001,
    DynamicBehavior = 0x00000002,
    // Members the PLC languages name that this copy lacked (values follow the last one; the two the watch job tests
    // with HasFlag have free bits of their own).
    DynamicLoadedTimeViolation = 3,
    IgnoreCycleTimeViolations = 4,
    IgnoreRTErrors = 0x10,
    IgnoreWarning = 0x20,
    MaxCycleTimeViolation = 7,
    Off = 8,
};

[PublicUse()]
public interface IDebugModifyJob : IDebugJob
{
    /// <summary>
    /// When set, appending a value is checked against addresses already forced or modified by other
    /// jobs.
    /// </summary>
    bool CheckOverlaps { get; set; }

    IDebugValueList GetValueList();

    /// <returns>clone job</returns>
    IDebugModifyJob Clone();

    /// <summary>
    /// Takes over the content of the given job, so the caller keeps one job object across a change.
    /// </summary>
    void Replace(IDebugModifyJob jobToReplace);

    /// <summary>
    /// Install this job again like a new one. 
    /// Can only be used if this job is in state "Error", "Deleted", "Aborted" or "Completed"
    /// The result of the installation can then be monitored with an Async event.
    /// </summary>
    /// <remarks>This method is also asynchron</remarks>
    void Recreate();

    /// <summary>
    /// Adds a new modify value to the job.
    /// </summary>
    AppendJobResult Append(IDebugDataAddress dataAddress, IDebugValue debugValue,
        out ModifyCollision[] collisions);
}
