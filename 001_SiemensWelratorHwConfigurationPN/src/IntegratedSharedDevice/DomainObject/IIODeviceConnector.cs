using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Role;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.DomainObject
{
	/// <summary>
	///     IO device connector
	/// </summary>
	internal interface IIODeviceConnector : IBaseDomainObject
	{
		/// <summary>
		///     Gets the control interface assigned to the IO device connector
		/// </summary>
		IAssignedControllerInterfaceRole AssignedControllerInterfaceRole { get; }

		/// <summary>
		///     Gets the head module container assigned to the IO device connector
		/// </summary>
		IContainerHeadmoduleRole ContainerHeadmoduleRole { get; }

		/// <summary>
		///     Gets the decential interface container assigned to the IO device connector
		/// </summary>
		IContainerDecentralInterfaceRole ContainerDecentralInterfaceRole { get; }

		/// <summary>
		///     Gets the flags indicating relation of the IODeviceConnector to the interface,
		///     decentral interface, head module
		/// </summary>
		IDeviceItemFeatureRole DeviceItemFeatureRole { get; }


		/// <summary>
		/// Gets the central headmodule assigned to the IO device connector
		/// </summary>
		IAssignedCentralHeadmoduleRole AssignedCentralHeadmoduleRole { get; }
	}
}
