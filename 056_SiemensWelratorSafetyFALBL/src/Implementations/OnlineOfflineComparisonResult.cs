/*
 * Stores online and offline F-addresses, optionally with F-parameter CRCs, and decides once at
 * construction whether each pair matches. Every setter is private, so these flags never change
 * afterwards.
 */
using Siemens.Welrator.Safety.F_AL.BL.Interfaces;

namespace Siemens.Welrator.Safety.F_AL.BL.Implementations
{
    public class OnlineOfflineComparisonResult : IOnlineOfflineComparisonResult
    {
        public ushort OnlineFSourceAddress
        {
            get;
            private set;
        }

        public ushort OfflineFSourceAddress
        {
            get;
            private set;
        }

        public ushort OnlineFDestinationAddress
        {
            get;
            private set;
        }

        public ushort OfflineFDestinationAddress
        {
            get;
            private set;
        }

        public uint OnlineFParCrc
        {
            get;
            private set;
        }

        public uint OfflineFParCrc
        {
            get;
            private set;
        }

        /// <summary>
        /// True only when both the source pair and the destination pair match. Example: source 100
        /// vs 100 with destination 200 vs 201 gives false.
        /// </summary>
        public bool OnlineOfflineAddressesEquality
        {
            get;
            private set;
        }

        /// <summary>
        /// Stays false after the four-argument constructor, which never assigns it. A false value
        /// therefore means a mismatch only when the result came from the six-argument constructor.
        /// </summary>
        public bool OnlineOfflineCrcEquality
        {
            get;
            private set;
        }

        /// <summary>
        /// The CRC properties keep their default of 0 here, and the CRC flag stays false.
        /// </summary>
        public OnlineOfflineComparisonResult(ushort onlineFSourceAddress, ushort offlineFSourceAddress, ushort onlineFDestinationAddress, ushort offlineFDestinationAddress)
        {
            OnlineFSourceAddress = onlineFSourceAddress;
            OfflineFSourceAddress = offlineFSourceAddress;
            OnlineFDestinationAddress = onlineFDestinationAddress;
            OfflineFDestinationAddress = offlineFDestinationAddress;

            OnlineOfflineAddressesEquality =
                onlineFSourceAddress == offlineFSourceAddress &&
                onlineFDestinationAddress == offlineFDestinationAddress;
        }

        public OnlineOfflineComparisonResult(
            ushort onlineFSourceAddress, ushort offlineFSourceAddress, ushort onlineFDestinationAddress, ushort offlineFDestinationAddress,
            uint onlineFParCrc, uint offlineFParCrc
            )
        {
            OnlineFSourceAddress = onlineFSourceAddress;
            OfflineFSourceAddress = offlineFSourceAddress;
            OnlineFDestinationAddress = onlineFDestinationAddress;
            OfflineFDestinationAddress = offlineFDestinationAddress;
            OnlineFParCrc = onlineFParCrc;
            OfflineFParCrc = offlineFParCrc;

            OnlineOfflineAddressesEquality =
                onlineFSourceAddress == offlineFSourceAddress &&
                onlineFDestinationAddress == offlineFDestinationAddress;

            // Example: online 0x1234 vs offline 0x1234 gives true. The address flag is computed
            // separately, so either flag can be false on its own.
            OnlineOfflineCrcEquality = onlineFParCrc == offlineFParCrc;
        }
    }
}
