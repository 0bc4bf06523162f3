/*
 * Holds cycle-time limits in milliseconds and the target family strings of runtime groups.
 */
using Siemens.Welrator.Safety.Interface.Attributes;

namespace Siemens.Welrator.Safety.Flx.Core
{
    [CrcCheck(0xA93986F2)]
    public class RuntimegroupAttributes
    {
        public static readonly short MinCycleTime = 1;      // ms
        /// <summary>
        /// 120000 ms is 2 minutes. The value exceeds the short limit of 32767, so it must be an int
        /// while MinCycleTime is a short.
        /// </summary>
        public static readonly int MaxCycleTime = 120000;   // ms

        public static readonly string[] TargetFamilies =
            {
                "S7300.CPU",
                "S7400.CPU",
                "S71200.CPU",
                "S71200G2.CPU",
                "S71500.CPU",
                "PCPlus",
                "PC.CPU.S7mEC",
                "PC.CPU.WinLC"
            };
    }
}
