namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Dto
{
	/// <summary>
	///     Dto controller head module
	/// </summary>
	internal interface IControllerHeadmodule
	{
		/// <summary>
		///     Gets the Id of the cotnroller head module
		/// </summary>
		string Id { get; }

		/// <summary>
		///     Gets a value indicating whether the object is only an ES object or not
		/// </summary>
		bool EsObjectOnly { get; }

		/// <summary>
		///     Gets the name of the head module
		/// </summary>
		string Name { get; }

		/// <summary>
		///     Gets the Id of the iodeviceconnector assigned to the head module
		/// </summary>
		string IODeviceConnectorId { get; }
	}
}
