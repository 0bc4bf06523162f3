namespace Siemens.Welrator.HwConfiguration.PNFunctions.SystemRedundancy
{
    /// <summary>Calculates the system-redundancy times of a decentral interface (or of a DP slave behind it) for a redundancy level.</summary>
    public interface ISysRedInfoCalculator
    {
        ICalculationInputObserver InputObserver { get; }

        void CalculateSRInfo(RedundancyLevel redundancyLevel, int? stationNumber = null);
    }
}
