using System;

namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug
{
    /// <summary>
    /// What a result of a mark job brings anew (a flag set; the debug mark job turns each into its
    /// <see cref="MarkJobChanges"/> bit).
    /// </summary>
    [Flags]
    public enum MarkJobUpdate
    {
        None = 0x00,
        MarkIdents = 0x01,
        ForceValues = 0x02,
        MonitorValues = 0x04,
        BreakpointInfo = 0x08,
        FlagInfo = 0x10,
        ClearInfo = 0x20,
        CATriggerInfo = 0x40,
        ExtendedInfo = 0x80,
    }
}
