namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Role
{
	/// <summary>
	///     The redundant partner role
	/// </summary>
	internal interface IRedundantPartnerRole
	{
		/// <summary>
		///     Gets the id of the redundant headmodule partner
		/// </summary>
		string RedundantPartnerId { get; }
	}
}
