namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Role
{
	/// <summary>
	///     Headmodule container information
	/// </summary>
	internal interface IContainerHeadmoduleRole
	{
		/// <summary>
		///     Gets the headmodule id
		/// </summary>
		string HeadmoduleId { get; }
	}
}
