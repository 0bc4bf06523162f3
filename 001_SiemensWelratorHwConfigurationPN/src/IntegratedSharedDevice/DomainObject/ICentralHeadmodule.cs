using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Role;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.DomainObject
{
	/// <summary>
	///     IC central head module
	/// </summary>
	internal interface ICentralHeadmodule : IBaseDomainObject
	{
		/// <summary>
		///     Gets central headmodule name
		/// </summary>
		INameRole NameRole { get; }
	}
}
