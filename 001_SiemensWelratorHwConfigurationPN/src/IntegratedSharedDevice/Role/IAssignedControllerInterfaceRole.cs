namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Role
{
	/// <summary>
	///     The iodevice connector to the control interface assigned information role
	/// </summary>
	internal interface IAssignedControllerInterfaceRole
	{
		/// <summary>
		///     Gets the controller interface id
		/// </summary>
		string ControllerInterfaceId { get; }
	}
}
