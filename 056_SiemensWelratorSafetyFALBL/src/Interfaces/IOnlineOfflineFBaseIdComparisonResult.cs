/*
 * Holds the online and offline F base ID and its CRC, with a separate equality flag for each pair.
 */
namespace Siemens.Welrator.Safety.F_AL.BL.Interfaces
{
    public interface IOnlineOfflineFBaseIdComparisonResult
    {
        long OnlineFBaseId { get; }

        long OfflineFBaseId { get; }

        uint OnlineFBaseIdCrc { get; }

        uint OfflineFBaseIdCrc { get; }

        bool OnlineOfflineFBaseIdEquality { get; }

        bool OnlineOfflineFBaseIdCrcEquality { get; }
    }
}
