/*
 * Base for strategy factories: Get simply forwards to the abstract Create, so each subclass
 * decides which IAutomaticWatchdogAdaption to return.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.AutomaticWatchdogAdaption.Factories
{
    using Siemens.Welrator.HwConfiguration.PNFunctions.SysRed;

    internal abstract class AdaptionFactory
    {
        public abstract IAutomaticWatchdogAdaption Create(IWatchdogFactorConsistencyRoleExtended watchdogFactorRole);

        public IAutomaticWatchdogAdaption Get(IWatchdogFactorConsistencyRoleExtended watchdogFactorRole)
        {
            return Create(watchdogFactorRole);
        }
    }
}
