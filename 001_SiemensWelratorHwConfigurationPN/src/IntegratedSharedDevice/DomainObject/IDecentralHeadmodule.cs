using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Role;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.DomainObject
{
	/// <summary>
	///     ID decentral head module
	/// </summary>
	internal interface IDecentralHeadmodule : IBaseDomainObject
	{
		/// <summary>
		///     Gets the subordinated decentral interface module assigned to the headmodule
		/// </summary>
		ISubordinatedDecentralInterfaceRole SubordinatedDecentralInterfaceRole { get; }

		/// <summary>
		///     Gets the eithher CPU or reduntant CPU
		/// </summary>
		IDecentralRedundancyTypeRole DecentralRedundancyTypeRole { get; }

		/// <summary>
		///     Gets the redundant decentral partner
		/// </summary>
		IRedundantPartnerRole RedundantPartnerRole { get; }
	}
}
