
/*
 * Four PROFINET IRT values of one object, read and set through IDomainDirtyFlag by object id.
 */
namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    public interface IPn23
    {
        uint PnIrtSwitchActualBridgingDelay { get; set; }

        uint PnIrtPackgroupNumber { get; set; }

        uint PnIrtMrpdRedundancyLevel { get; set; }

        uint PnIrtHighestSyncClass { get; set; }
    }
}
