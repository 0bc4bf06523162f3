/*
 * Maps each SupportedCalculationStrategies value to its own strategy class: Legacy, NotInRing or
 * MrpRing. A new instance is created on every call.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.SRInfoCalculator.Default
{
    using System;

    using Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.SRInfoCalculator.Abstraction;
    using Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.SRInfoCalculator.CalculationStrategies;

    internal class DefaultSysRedInfoStrategyFactory : ISysRedInfoStrategyFactory
    {
        public ISysRedInfoCalculationStrategy CreateStrategy(SupportedCalculationStrategies selectedStrategy)
        {
            switch (selectedStrategy)
            {
                case SupportedCalculationStrategies.Legacy:
                    return new LegacyCalculationStrategy();

                case SupportedCalculationStrategies.NotInRing:
                    return new NotInRingCalculationStrategy();

                case SupportedCalculationStrategies.MrpRing:
                    return new MrpRingCalculationStrategy();
            }

            // Any other enum value, including a cast number that is not defined, ends in
            // InvalidOperationException.
            throw new InvalidOperationException($"not supported strategy: {selectedStrategy}");
        }
    }
}
