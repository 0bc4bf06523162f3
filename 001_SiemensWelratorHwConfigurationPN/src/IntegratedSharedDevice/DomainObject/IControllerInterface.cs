using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Role;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.DomainObject
{
	/// <summary>
	///     Controller interface module
	/// </summary>
	internal interface IControllerInterface : IBaseDomainObject
	{
		/// <summary>
		///     Gets the central station assigned to the controller interface
		/// </summary>
		IContainerCentralStationRole ContainerCentralStationRole { get; }

		/// <summary>
		///     Gets the headmodule/IO-Controller IO that is cpu or reduntant cpu
		/// </summary>
		ICentralRedundancyTypeRole RedundancyTypeRole { get; }
	}
}
