/*
 * Two validation contracts: the plain one takes the base role, and the Plus one requires the
 * extended role with submodule and connector.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed
{
    internal interface IWatchdogFactorConsistencyService
    {
        bool IsWatchdogFactorValid(IWatchdogFactorConsistencyRole dto);
    }
    internal interface IWatchdogFactorConsistencyServicePlus
    {
        bool IsWatchdogFactorValid(IWatchdogFactorConsistencyRoleExtended dto);
    }
}
