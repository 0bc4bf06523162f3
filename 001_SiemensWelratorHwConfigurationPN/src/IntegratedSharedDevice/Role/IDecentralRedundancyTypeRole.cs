namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Role
{
	/// <summary>
	///     The redundancy type role for decentral interface
	/// </summary>
	internal interface IDecentralRedundancyTypeRole
	{
		/// <summary>
		///     Gets whether it is a R1 device or not
		/// </summary>
		bool IsR1 { get; }
	}
}
