using System;

namespace Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic
{
    /// <summary>
    /// AlarmV1 is the combined mask 0x32 built from V1a, S7V1 and V1b. Tests with the combined
    /// masks need a bitwise AND, not equality.
    /// </summary>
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
        /// <summary>
        /// AlarmZentral and AlarmProfinet both come to 0x140 and 0x180 and share bit 0x100, so a
        /// node can match both of them.
        /// </summary>
        AlarmZentral = 0x0040 | 0x0100,
        AlarmProfinet = 0x0180        // 0x180
    }

}
