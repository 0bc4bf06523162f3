namespace Siemens.Welrator.HwConfiguration.CommonInterface.Commands
{
    using Siemens.Automation.ObjectFrame;

    /// <summary>Gets the property adapters of the system-redundancy times of a decentral interface (or of a DP slave behind an IE/PB link).</summary>
    public interface ISysRedGetPropertyAdapterCommand : IBaseCommand
    {
        IGetSysRedPropertyAdapterCommandItem GetMaxTakeoverTimePropertyAdapterCommandItem(ICoreObject decentralInterface);

        IGetSysRedPropertyAdapterCommandItem GetRedundancyDataHoldTimePropertyAdapterCommandItem(ICoreObject decentralInterface);

        IGetSysRedPropertyAdapterCommandItem GetRedundancyDataHoldTimeIePbLinkDPSlavePropertyAdapterCommandItem(ICoreObject decentralInterface, int stationNumber);

        IGetSysRedPropertyAdapterCommandItem GetMaxTakeoverTimeIePbLinkDPSlavePropertyAdapterCommandItem(ICoreObject decentralInterface, int stationNumber);
    }
}
