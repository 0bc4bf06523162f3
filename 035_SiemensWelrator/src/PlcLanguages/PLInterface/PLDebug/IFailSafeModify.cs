using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

/// <summary>
/// Stages of a job that are reported through JobResultHandler.
/// </summary>
[PublicUse()]
public enum JobResult
{
    Error,
    Installed,
    Started,
    Read,
    Stopped,
    Removed,
    // Members the PLC languages name that this copy lacked (values follow the last one).
    ABORT = 6,
    ACTIVATED = 7,
    Activated = 8,
    AllJobsChanged = 9,
    Cancelled = 10,
    ConnectionStateChanged = 11,
    DEACTIVATED = 12,
    DEINSTALLED = 13,
    DataChanged = 14,
    Deactivated = 15,
    Deinstalled = 16,
    Deleted = 17,
    Disabled = 18,
    Disconnected = 19,
    ERROR = 20,
    EndOfData = 21,
    EndOfDataTimeout = 22,
    FAILED = 23,
    Failed = 24,
    Fatal = 25,
    Finished = 26,
    FinishedWithAlarms = 27,
    ForceStatus = 28,
    INSTALLED = 29,
    InstallDone = 30,
    InstallFailed = 31,
    InstallSuccessful = 32,
    JobUpdate = 33,
    MarkJobAborted = 34,
    ModifyDone = 35,
    NEW_DATA = 36,
    Newdata = 37,
    OK = 38,
    RESULT_CHANGED = 39,
    Reached = 40,
    Reinstalled = 41,
    RemoveDone = 42,
    ResultsAvailable = 43,
    STOPPED = 44,
    SUCCESS_DYN = 45,
    Succeeded = 46,
    Success = 47,
    Suspended = 48,
    TIMEOUT = 49,
    TimeOut = 50,
    WARNING = 51,
    Warning = 52,
}

[PublicUse()]
public delegate void JobResultHandler(object sender, JobResultArgs args);
