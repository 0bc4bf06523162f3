/*
 * These checks take no objects, so the implementation holds the controller and device it checks.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed
{
    public interface ISupportedRedundancyLevelCheckUtility
    {
        bool IsSupportedByController(RedundancyLevel redLevel);
        bool IsS2SupportedByDecentralDevice();
        bool IsSystemRedundancySupportedByController();
        bool IsSystem1500PLC();
    }
}
