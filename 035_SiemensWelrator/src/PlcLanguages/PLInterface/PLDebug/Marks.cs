using System;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

/// <summary>
/// Flag set naming which lists changed, so one event can report several changes.
/// </summary>
[PublicUse()]
[Flags]
public enum MarkJobChanges
{
    None = 0x00000000,
    UpdateMarkList = 0x00000001,
    UpdateBreakJobList = 0x00000002,
    EnableOutputsInstalled = 0x00000004,
    EnableOutputsRemoved = 0x00000008,
    NumberOfTisChanged = 0x00000010,
    NumberOfForceChanged = 0x00000020,
    ForceJobUserChanged = 0x00000040,
    NumberOfTraceChanged = 0x00000080,
    NumberOfTraceMeasurementChanged = 0x00000100,
    // Members the PLC languages name that this copy lacked (the next free bits; the debug job combines them).
    BreakpointInfo = 0x00000200,
    CATriggerInfo = 0x00000400,
    ClearInfo = 0x00000800,
    ExtendedInfo = 0x00001000,
    FlagInfo = 0x00002000,
    ForceValues = 0x00004000,
    Identifier = 0x00008000,
    MarkState = 0x00010000,
    MonitorValues = 0x00020000,
    NumberOfModifiersChanged = 0x00040000,
    NumberOfPLCTriggersChanged = 0x00080000,
    DeviceConditionsChanged = 0x00100000,
    FailsafeModeChanged = 0x00200000,
    OutputsEnabledChanged = 0x00400000,
    ConversionInformationAdded = 0x00800000,
    ConversionInformationRemoved = 0x01000000,
    IdentMarkChanges = 0x02000000,
    // As the trace strategy (076) names a change of the device's trace jobs (a new job).
    New = NumberOfTraceChanged,
}

/// <summary>
/// Flag set; Valid has to be set before the other bits are read.
/// </summary>
[PublicUse()]
[Flags]
public enum Marks
{
    None = 0x00000000,
    Valid = 0x00000001,
    ForcePartly = 0x00000002,
    ForceFully = 0x00000004,
    ForceSelf = 0x00000008,
    ModPartly = 0x00000010,
    ModFully = 0x00000020,
    ModSelf = 0x00000040,
    ModConflict = 0x00000080,
    ModSave = 0x00000100,
    // Members the PLC languages name that this copy lacked (the next free bits; callers test them with a mask).
    AccessPath = 0x00000200,
    Breakpoint = 0x00000400,
    ComplementaryMargMarks = 0x00000800,
    Execution = 0x00001000,
    Forced = 0x00002000,
    P0Forced = 0x00004000,
    P1Forced = 0x00008000,
    // The mark job keeps an ident with no real mark at TEMP and takes anything at or below it as no real mark:
    // None, or Valid with none of the other bits.
    TEMP = Valid,
    TaskFastForced = 0x00020000,
    TaskSlowForced = 0x00040000,
    TaskSystemForced = 0x00080000,
    ForcedImplicit = 0x00100000,
    ForcedImplicitRestricted = 0x00200000,
    OnlineInput = 0x00400000,
    OnlineOutput = 0x00800000,
    PlcOutput = 0x01000000,
    // As the force table tests an address marked by a start-up that no longer holds (AddressColorMark.ObsoleteStartUp).
    ObsoleteStartUp = 0x02000000,
    NONE = None,
    NoMark = None,
}
