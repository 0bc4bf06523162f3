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
public enum JobState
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
    // Members 011's debug jobs name (the next free bits).
    InError = 1 << 13,
    Disabled = 1 << 14,
    Deletable = 1 << 15,
    TisJob_DoneFlag = 1 << 16,
    Unknown = 1 << 17,
    // Members the PLC languages name that this copy lacked (values follow the last one).
    Error = 1 << 18,
    Pending = 1 << 19,
    STARTED = 1 << 20,
    STOPPED_WITH_VALID_RESULTS = 1 << 21,
    STOP_REQUESTED = 1 << 22,
    Stopped = 1 << 23,
}
