namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Role
{
	/// <summary>
	///     The redundancy type of teh central headmodule / controller interface
	/// </summary>
	internal interface ICentralRedundancyTypeRole
	{
		/// <summary>
		///     Determines, whether CPU is a Redundant One CPU.
		/// </summary>
		/// <returns>
		///     <c>True</c> if CPU is a Redundant One CPU;
		///     <c>false<c /> otherwise
		/// </returns>
		bool IsRHCpu();

		/// <summary>
		///     Determines, whether CPU is a Leading CPU.
		/// </summary>
		/// <returns>
		///     <c>True</c> if CPU is a Leading CPU;
		///     <c>false<c /> otherwise
		/// </returns>
		bool IsLeadingCpu();
	}
}
