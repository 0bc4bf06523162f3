/*
 * Flags enum of a node's alarm modes, combined bitwise.
 */
using System;

namespace Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic
{
    [Flags]
    public enum SlaveAlarmModes
    {
        None = 0x0000,
        AlarmS7 = 0x0001,
        AlarmV1a = 0x0002,
        AlarmV0 = 0x0004,
        AlarmS7V1 = 0x0010,
        AlarmV1b = 0x0020,
        AlarmV1 = 0x0002 | 0x0010 | 0x0020,        // V1a + S7V1 + V1b
        AlarmZentral = 0x0040 | 0x0100,
        /// <summary>
        /// 0x180 is 0x080 | 0x100, so it shares bit 0x100 with AlarmZentral (0x140). For a value of
        /// 0x140, (x &amp; AlarmProfinet) != 0 is true but HasFlag(AlarmProfinet) is false, and
        /// HasFlag(None) is true for any value. The members from 512 double up to 268435456, so
        /// none of them overlaps a bit above.
        /// </summary>
        AlarmProfinet = 0x0180,        // 0x180
        // Members the RSE's callers name (values chosen free, bits where the callers combine them):
        AlarmModePnIo = 512,
        AlarmTypePO = 1024,
        AlarmTypeStatus = 2048,
        AlarmsForAllStations = 4096,
        ByAssemblyAndRepair = 8192,
        ByEachAssemblyStandby = 16384,
        CHANNELDIAGNOSTIC = 32768,
        ConfigurableNumbers = 65536,
        DIAGNOSTIC = 131072,
        ErrorMode1 = 262144,
        ErrorMode3 = 524288,
        FOR_HARDWARE = 1048576,
        Legacy = 2097152,
        MASTER_DEVICE_SIACT = 4194304,
        NONE = 8388608,
        PROCESS = 16777216,
        PULLPLUG = 33554432,
        SAM_DISABLED = 67108864,
        SAM_DPV0_ALARM = 134217728,
        SAM_DPV1_ALARM = 268435456,
    }

}
