/*
 * Chooses the watchdog adaption strategy from the role: the plus CPU redundant variant when
 * HasRedundantPlusMaster is set, otherwise the default one. Each call returns a new instance, so
 * its Adapted flag starts false.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.AutomaticWatchdogAdaption.Factories
{
    using System;

    using Siemens.Welrator.HwConfiguration.PNFunctions.SysRed;

    internal class ConcreteAdaptionFactory : AdaptionFactory
    {
        #region Overrides of AdaptionFactory

        public override IAutomaticWatchdogAdaption Create(IWatchdogFactorConsistencyRoleExtended watchdogFactorRole)
        {
            if (watchdogFactorRole == null)
            {
                throw new ArgumentNullException("watchdogFactorRole");
            }

            if (watchdogFactorRole.HasRedundantPlusMaster)
            {
                return new AutomaticWatchdogAdaptionForPlusCpuRedundant();
            }
            return new AutomaticWatchdogAdaptionForDefaultCases();
        }

        # endregion
    }
}
