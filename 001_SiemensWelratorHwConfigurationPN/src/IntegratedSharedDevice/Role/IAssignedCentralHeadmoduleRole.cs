namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Role
{
	/// <summary>
	///     The central headmodule role
	/// </summary>
	internal interface IAssignedCentralHeadmoduleRole
	{
		/// <summary>
		///     Gets the central headmodule id.
		/// </summary>
		string ControllerHeadModuleId { get; }
	}
}
