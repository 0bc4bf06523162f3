using System;

namespace Siemens.Welrator.SystemDiagnosis.GraphDescription
{
    /// <summary>What a physical address is used for: the alarms it raises, or (AS-i) the second address of a slave.</summary>
    [Flags]
    public enum PhysicalAddressUsageMode : ulong
    {
        None = 0,
        PROCESS_ALARM = 1,
        DIAGNOSTIC_ALARM = 2,
        PULL_PLUG_ALARM = 4,
        ASI_Second_FD = 8
    }
}
