/*
 * Reports R1 as lost when the old object supported R1 and the new one does not.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.R1
{
    internal class R1CpuExchangeService: IR1CpuExchangeService
    {
        public bool IsR1FeatureLost(IR1CpuExchangeRole role)
        {
            return role.WasR1Supported && !role.WillR1BeSupported;
        }
    }
}
