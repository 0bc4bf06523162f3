namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Role
{
	/// <summary>
	///     Name role
	/// </summary>
	internal interface INameRole
	{
		/// <summary>
		///     Gets the name
		/// </summary>
		string Name { get; }
	}
}
