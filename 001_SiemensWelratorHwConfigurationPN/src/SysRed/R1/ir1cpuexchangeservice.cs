/*
 * A role exposes R1 support before and after a CPU exchange, and the service decides from it
 * whether R1 is lost.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.R1
{
    internal interface IR1CpuExchangeRole
    {
        bool WasR1Supported { get; }

        bool WillR1BeSupported { get; }
    }

    internal interface IR1CpuExchangeService
    {
        bool IsR1FeatureLost(IR1CpuExchangeRole role);
    }
}
