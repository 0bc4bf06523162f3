namespace Siemens.Welrator.Safety.FAL.CLR
{
	/// <summary>
	/// The addresses and F-parameter CRC of an F-Module (online) against the configured ones
	/// (offline).
	/// </summary>
	public interface IOnlineOfflineComparisonResult_Wrapper
	{
		System.UInt16 OnlineFSourceAddress { get; }

		System.UInt16 OfflineFSourceAddress { get; }

		System.UInt16 OnlineFDestinationAddress { get; }

		System.UInt16 OfflineFDestinationAddress { get; }

		System.UInt32 OnlineFParCrc { get; }

		System.UInt32 OfflineFParCrc { get; }

		bool OnlineOfflineAddressesEquality { get; }

		bool OnlineOfflineCrcEquality { get; }
	}
}
