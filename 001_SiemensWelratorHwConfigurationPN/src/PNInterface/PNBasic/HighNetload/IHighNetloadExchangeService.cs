namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNBasic.HighNetload
{
	/// <summary>
	///     Service for checking feature lost or gained Rules on device exchange
	/// </summary>
	internal interface IHighNetloadExchangeService
	{
		/// <summary>
		///     Determines, whether feature HighNetload is available in the Role before but not after the exchange.
		/// </summary>
		/// <param name="role">
		///     the High Netload Exchange Role
		/// </param>
		/// <returns>
		///     <c>True</c> if HighNetload feature was supported before and not afterwards;
		///     <c>false<c /> otherwise
		/// </returns>
		bool IsHighNetloadFeatureLost(IHighNetloadExchangeRole role);

		/// <summary>
		///     Determines, whether feature HighNetload is available in the Role after but not before the exchange.
		/// </summary>
		/// <param name="role">Role that should be used to determine whether HighNetload feature has been added in the
		///     exchange or not
		/// </param>
		/// <returns>
		///     <c>True</c> if HighNetload feature was supported afterwards and not before;
		///     <c>false<c /> otherwise.
		/// </returns>
		bool IsHighNetloadFeatureGained(IHighNetloadExchangeRole role);
	}
}
