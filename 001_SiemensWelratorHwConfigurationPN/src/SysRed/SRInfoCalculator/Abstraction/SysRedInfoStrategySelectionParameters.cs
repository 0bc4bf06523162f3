/*
 * Carries the inputs that decide which system redundancy calculation strategy is used. The device
 * interface submodule and the redundancy level are fixed at construction, and the caller fills in
 * the two flags afterwards.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.SRInfoCalculator.Abstraction
{
    using System;

    using Siemens.Automation.ObjectFrame;

    /// <summary>
    /// Structure holding the collected data for calculation strategy selection.
    /// </summary>
    internal class SysRedInfoStrategySelectionParameters
    {
        /// <summary>
        /// ctor
        /// </summary>
        /// <exception cref="ArgumentNullException"></exception>
        public SysRedInfoStrategySelectionParameters(ICoreObject deviceInterfaceSubmodule, RedundancyLevel currentRedundancyLevel)
        {
            // A null submodule is rejected here, so DeviceInterface is never null.
            DeviceInterface = deviceInterfaceSubmodule ?? throw new ArgumentNullException(nameof(deviceInterfaceSubmodule));
            CurrentRedundancyLevel = currentRedundancyLevel;
        }

        public RedundancyLevel CurrentRedundancyLevel { get; }

        public bool IsValidRedundantMrpRingConfiguration { get; set; }
        public bool IsExtendedMtotCalculationSupported { get; set; }


        public ICoreObject DeviceInterface { get; }
    }
}
