/*
 * Carries one R1 ring check outcome as values fixed by the constructor: whether the ring is
 * consistent, and the MRP domain and station it concerns.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO
{
    /// <summary>The result of the R1 ring check, as given.</summary>
    internal class DecentralR1RingCheckerDto : IDecentralR1RingCheckerDto
    {
        public DecentralR1RingCheckerDto(bool isConsistent, string mrpDomainName, string stationName)
        {
            IsConsistent = isConsistent;
            MrpDomainName = mrpDomainName;
            StationName = stationName;
        }

        public bool IsConsistent { get; }

        public string MrpDomainName { get; }

        public string StationName { get; }
    }
}
