/*
 * Data for a redundant configuration consistency check: the core object being checked, the
 * redundant responsibility of the partner PLC and of the device, and virtual device flags.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.R1.Assignment;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed
{
    #region IRedundantConfigurationDtoExtended
    internal interface IRedundantConfigurationDtoExtended
    {
        ICoreObject ConsistencyTarget { get; }

        /// <summary>
        /// Both responsibilities use the fully qualified R1 enum, whose None value means not
        /// assigned.
        /// </summary>
        Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.R1.RedundantResponsibility PartnerPlcResponsibility { get; }
        Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.R1.RedundantResponsibility DeviceResponsibility { get; }

        bool IsVirtualDevice { get; }
        bool IsSysRedSupportedByVirtualDevice { get; }
    }
    #endregion
}
