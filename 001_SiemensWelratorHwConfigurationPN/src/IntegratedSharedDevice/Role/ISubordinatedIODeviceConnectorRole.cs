using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Role
{
	/// <summary>
	///     The subordinated IO device connector role
	/// </summary>
	internal interface ISubordinatedIODeviceConnectorRole
	{
		/// <summary>
		///     Gets the list of iodeviceconnector ids
		/// </summary>
		IEnumerable<string> IODeviceConnectorIds { get; }
	}
}
