
namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    public interface IPn23
    {
        uint PnIrtSwitchActualBridgingDelay { get; }

        uint PnIrtPackgroupNumber { get; }

        uint PnIrtMrpdRedundancyLevel { get; }

        uint PnIrtHighestSyncClass { get; }
    }
}
