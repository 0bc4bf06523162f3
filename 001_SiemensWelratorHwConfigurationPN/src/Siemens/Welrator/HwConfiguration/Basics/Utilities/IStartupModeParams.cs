/*
 * Settable startup options: a high-priority scan cycle counted in 10 ms steps, fast and
 * accelerated startup flags, and the IpSuiteRemanenze flag.
 */
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    public interface IStartupModeParams
    {
        int HighPrioScanCycleIn10ms { get; set; }

        bool FastStartupProcedure { get; set; }

        bool AcceleratedStartupProcedure { get; set; }

        bool IpSuiteRemanenze { get; set; }
    }
}
