/*
 * Lists the three calculation strategies and the factory contract that maps one of them to an
 * ISysRedInfoCalculationStrategy instance.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.SRInfoCalculator.Abstraction
{
    internal enum SupportedCalculationStrategies
    {
        NotInRing,
        Legacy,
        MrpRing
    }
    internal interface ISysRedInfoStrategyFactory
    {
        ISysRedInfoCalculationStrategy CreateStrategy(SupportedCalculationStrategies selectedStrategy);
    }
}
