namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Role
{
	/// <summary>
	///     The flags indicating relation of the IODeviceConnector to the interface, decentral interface, head module
	/// </summary>
	internal interface IDeviceItemFeatureRole
	{
		/// <summary>
		///     Gets a value indicating whether the object is dirty
		/// </summary>
		bool Dirty { get; }

		/// <summary>
		///     Gets or sets a value indicating whether the object is only an ES object or not
		/// </summary>
		bool IsESObjectOnly { get; set; }

		/// <summary>
		///     Update the role information
		/// </summary>
		/// <returns>True if the update was successful, else False</returns>
		bool Update();
	}
}
