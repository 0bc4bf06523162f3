using System;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

/// <summary>
/// Flag values but with New as 0; a job is in one state at a time, so compare with equality.
/// </summary>
[PublicUse()]
[SuppressMessage("Microsoft.Design", "CA1008:EnumsShouldHaveZeroValue")]
[Flags]
public enum JobState : long
{
    New = 0,
    Created = 1 << 0,
    Installing = 1 << 1,
    Installed = 1 << 2,
    Starting = 1 << 3,
    Started = 1 << 4,
    Stopping = 1 << 5,
    Modified = 1 << 6,
    Deleting = 1 << 7,
    Deleted = 1 << 8,
    Occupied = 1 << 9,
    Replacing = 1 << 10,
    Suspended = 1 << 11,
    Aborted = 1 << 12,
    // Members the PLC languages name that this copy lacked (the next free bits).
    // The watch table's name for an installed job: it tests the debug mark job with it, which the mark job
    // itself tests as HasBeenInstalled (Installed).
    INSTALLED = Installed,
    ENABLED = 16384,
    Added = 32768,
    Running = 65536,
    PollingStarted = 131072,
    SingleShot = 262144,
    InstalledAndStarted = 524288,
    ProcessingNewData = 1048576,
    ReadyForStartup = 2097152,
    None = 0,
    Undefined = 0,
    // Members the PLC languages name that this copy lacked (values follow the last one).
    InError = 1 << 22,
    Disabled = 1 << 23,
    Deletable = 1 << 24,
    TisJob_DoneFlag = 1 << 25,
    Unknown = 1 << 26,
    Error = 1 << 27,
    Pending = 1 << 28,
    STARTED = Started,
    STOPPED_WITH_VALID_RESULTS = 1 << 29,
    STOP_REQUESTED = Stopping,
    Stopped = 1 << 30,
    // The name the debug mark job gives an installed job.
    HasBeenInstalled = Installed,
    // The names the debug jobs give a new job, a started one and a trace that measures (the next free bit: the
    // trace tests it with (state & TraceActive) > 0, which the sign bit of an int never passes).
    Unallocated = New,
    Activated = Started,
    Measuring = 1L << 32,
    // As the block debugger's observed jobs (006) name an installed and a started job.
    SUCCESS = Installed,
    ACTIVE = Started,
    // As the trace jobs (076) name their states: one bit each, so that their combinations stay apart.
    Installable = Created,
    UnInstallable = Deletable,
    Paused = Suspended,
    Completed = TisJob_DoneFlag,
    EndOfJobData = STOPPED_WITH_VALID_RESULTS,
    JobReadOnlyReproself = Occupied,
    ErrorItemPresent = InError,
    Removed = Deleted,
    Invalid = Unknown,
    Active = Started,
    Deactivated = Stopped,
    TraceActive = Measuring,
    TraceOffline = Disabled,
    Persisting = ProcessingNewData,
    // As the long-term trace job names a job whose results can be read and one that is done.
    ResultAvailable = STOPPED_WITH_VALID_RESULTS,
    Done = TisJob_DoneFlag,
    // The TO diagnostics job starts reading only once its TIS job state has this bit (the next free bit).
    PDTready = 1L << 33,
    // The states the safety debug services (073) test: a job that ran simulated (the free bit 13: they test it in the
    // state's low 32 bits) and one that failed (a free bit of its own).
    Simulated = 1L << 13,
    Notok = 1L << 40,
}
