namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Role
{
	/// <summary>
	///     The central station role
	/// </summary>
	internal interface IContainerCentralStationRole
	{
		/// <summary>
		///     Gets the central station id
		/// </summary>
		string StationId { get; }
	}
}
