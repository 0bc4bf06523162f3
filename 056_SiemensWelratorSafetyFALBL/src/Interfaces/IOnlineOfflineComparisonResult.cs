/*
 * Holds online and offline F-source address, F-destination address and F-parameter CRC side by
 * side, with flags for whether the addresses and the CRCs match.
 */
namespace Siemens.Welrator.Safety.F_AL.BL.Interfaces
{
    public interface IOnlineOfflineComparisonResult
    {
        ushort OnlineFSourceAddress { get; }

        ushort OfflineFSourceAddress { get; }

        ushort OnlineFDestinationAddress { get; }

        ushort OfflineFDestinationAddress { get; }

        uint OnlineFParCrc { get; }

        uint OfflineFParCrc { get; }

        bool OnlineOfflineAddressesEquality { get; }

        bool OnlineOfflineCrcEquality { get; }
    }
}
