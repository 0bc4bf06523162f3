using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Role;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.DomainObject
{
	/// <summary>
	///     Id decentral interface module
	/// </summary>
	internal interface IDecentralInterface : IBaseDomainObject
	{
		/// <summary>
		///     Gets the subordinated IO device connector assigned to the decentral interface
		/// </summary>
		ISubordinatedIODeviceConnectorRole SubordinatedIODeviceConnectorRole { get; }
	}
}
