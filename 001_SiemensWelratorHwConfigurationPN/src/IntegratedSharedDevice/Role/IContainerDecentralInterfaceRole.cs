namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Role
{
	/// <summary>
	///     Id container decentral interface role
	/// </summary>
	internal interface IContainerDecentralInterfaceRole
	{
		/// <summary>
		///     Gets the decentral interface id
		/// </summary>
		string DecentralInterfaceId { get; }
	}
}
