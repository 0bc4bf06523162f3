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
    NumberOfTraceMeasurementChanged = 0x00000100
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
    ModSave = 0x00000100
}
