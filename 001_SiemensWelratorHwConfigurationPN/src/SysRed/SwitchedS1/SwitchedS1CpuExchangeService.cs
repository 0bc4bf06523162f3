using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.RedundancyHardwareCatalogUpdate;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.SwitchedS1
{
    /// <summary>
    /// Provides actions to be performed when CPUs of the same failsafe pair are exchanged
    /// </summary>
    internal class SwitchedS1CpuExchangeService : ISwitchedS1CpuExchangeService
    {
        /// <summary>
        /// <inheritdoc cref="ISwitchedS1CpuExchangeService.SwitchedS1FeatureLost" />
        /// </summary>
        public bool SwitchedS1FeatureLost(ISwitchedS1CpuExchangeRole role)
        {
            // True only when the old CPU supported SwitchedS1 and the new one does not. Gaining
            // support is never reported as a loss.
            return role.WasSwitchedS1Supported && !role.WillSwitchedS1BeSupported;
        }
    }
}
