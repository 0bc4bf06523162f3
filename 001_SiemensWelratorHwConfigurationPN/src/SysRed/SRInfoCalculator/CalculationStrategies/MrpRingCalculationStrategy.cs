/*
 * Keeps the legacy formulas for the data hold time and the redundancy data hold time, but takes
 * the maximum takeover time from the inherited extended calculation.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.SRInfoCalculator.CalculationStrategies
{
    internal class MrpRingCalculationStrategy : LegacyCalculationStrategy
    {
        protected override int CalculateMaxTakeOverTime()
        {
            return CalculateExtendedMaxTakeOverTime();
        }
    }
}
